using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;

using Doc2 = ZwSoft.ZwCAD.ApplicationServices.Document;

using Exception = System.Exception;
using ZWLibrary;

namespace GM
{
}
