using AppCommon.Effects;
using Xamarin.Forms;
using System.Reactive.Linq;

namespace AppCommon.Views.Order
{
}
