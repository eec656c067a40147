/*
 * Project list screen animation handler that adds nothing to the inherited behaviour.
 */
namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    public class UIProjectListScreenAnimationHandler : UIMenuScreenAnimationHandler
    {
        
    }
}
