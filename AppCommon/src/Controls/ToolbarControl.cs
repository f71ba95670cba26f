using Xamarin.Forms;
using System.Reactive.Linq;
using MELSALIN.Model;
using System.Reactive.Subjects;

namespace AppCommon.Controls
{
}
