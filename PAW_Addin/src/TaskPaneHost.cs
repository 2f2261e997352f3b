using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PAW_Addin
{
    /// <summary>
    /// The task pane's content: the control Office's task-pane factory creates by ProgId; CSCom puts the
    /// checkpoint panel in it.
    /// </summary>
    [ComVisible(true), ProgId("PAW_Addin.TaskPaneHost"), Guid("5E3C2A71-9B0D-4F6E-8C41-2D7A6B90E1F3")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TaskPaneHost : UserControl
    {
    }
}
