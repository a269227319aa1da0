using System.Windows.Forms;

namespace JALRINOR
{
    /// <summary>
    /// 工位窗口的基类
    /// </summary>
    public class WindowParent : Form
    {
    }
}
