// The project's view ids, as Doozy generates them: the category is the enum, the name its value.
namespace Doozy.Runtime.UIManager
{
    public partial class UIViewId
    {
        public enum Main
        {
            Gameplay
        }
    }
}
