// Stand-in for DevExpress (not available here): the items of the navigation bar that the main-menu model
// of 001/UI refers to.
namespace DevExpress.XtraNavBar
{
    public class NavBarItem
    {
    }

    public class NavBarGroup
    {
    }
}
