/*
 * Routes to the platform effect registered under the base's identifier.
 */
using Xamarin.Forms;
namespace Work 
{
    public class ClearEntryEffect : Xamarin.Forms.RoutingEffect
    {
        public ClearEntryEffect() : base("it.obteren.ClearEntryEffect")
        {
        }
    }
}
