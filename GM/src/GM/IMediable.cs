/*
 * Callbacks the mediator delivers to registered views when groups change, are created or are
 * erased.
 */
namespace GM
{
    public interface IMediable
    {
        void MiUpdate();
        void MiUpdate( ZwSoft.ZwCAD.DatabaseServices.Group gr );
        void Erased( ZwSoft.ZwCAD.DatabaseServices.Group gr );
        void Created( ZwSoft.ZwCAD.DatabaseServices.Group group );
    }
}
