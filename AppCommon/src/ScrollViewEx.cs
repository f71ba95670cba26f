using System.Reactive.Linq;
using System.Reactive.Subjects;
using Xamarin.Forms;
using System.Reactive.Disposables;

namespace AppCommon
{
}
