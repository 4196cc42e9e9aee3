/*
 * A static hub that keeps a list of IMediable observers and forwards full updates, single-group
 * updates, creations and erasures to each of them. It also holds a lock flag. Commands and reactor
 * handlers set this flag while they change groups, and GM_Reactors.OnObjectModified ignores events
 * while it is set, so those changes do not start a second refresh. Disable and Enable switch the
 * persisted module flag in GM_Module_mem together with the panel flag.
 */
namespace GM
{
    using System;
    using System.Collections.Generic;

    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;

    public static class GM_Mediator
    {
        public static List<IMediable> _mediables                = new List<IMediable>();
        private static bool _isEvaluating                       = false;
        private static bool _isPanelDisabled                    = false;

        public static void Update()
        {
            foreach (var mi in _mediables)
            {
                mi.MiUpdate();
            }
        }

        public static bool IsLocked()
        {
            return _isEvaluating;
        }

        internal static void Add(IMediable mi)
        {
            foreach (var med in _mediables)
            {
                // Observers are de-duplicated by runtime type: a second instance of a type already
                // registered is ignored, even if it is a different object.
                if (med.GetType().Equals(mi.GetType())) return;
            }

            _mediables.Add(mi);
        }

        internal static void Lock()
        {
            SetLocked(true);
        }

        internal static void UnLock()
        {
            SetLocked(false);
        }

        /// <summary>
        /// The lock is a single bool, not a count, so any UnLock clears it, even one made while an
        /// outer Lock is still in progress.
        /// </summary>
        internal static void SetLocked(bool state)
        {
            _isEvaluating = state;
        }

        public static Transaction tr { get; set; }

        internal static void UpdateView(Group group)
        {
            foreach (var med in _mediables)
            {
                med.MiUpdate(group);
            }
        }

        internal static void Disable()
        {
            GM_Module_mem.Disable();
            // Sets the module flag, which GM_Module_mem.Terminate writes to the user environment,
            // so the disabled state carries into the next session.
            _isPanelDisabled = true;
        }

        internal static bool IsPanelDisabled()
        {
            return _isPanelDisabled;
        }

        internal static void Enable()
        {
            GM_Module_mem.Enable();
            _isPanelDisabled = false;
        }

        internal static void Erased(Group group)
        {
            foreach (var med in _mediables)
            {
                med.Erased(group);
            }
        }

        internal static void Created(Group group)
        {
            foreach (var med in _mediables)
            {
                med.Created(group);
            }
        }
    }
}
