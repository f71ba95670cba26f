/*
 * Label subclass with only an empty parameterless constructor and no added behaviour.
 */
namespace AppCommon.Controls {
    using Xamarin.Forms;

    public class MyLabel : Label {
        public MyLabel() {
        }
    }
}
