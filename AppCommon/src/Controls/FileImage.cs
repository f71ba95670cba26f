/*
 * Image whose Source is a plain string path: the bindable property's change callback copies the
 * new value into the shadowing Source property, which forwards it to the base image source and
 * remembers it.
 */
namespace AppCommon.Controls {
    using Xamarin.Forms;

    public class FileImage : Xamarin.Forms.Image {
        static public readonly BindableProperty SourceProperty =
            BindableProperty.Create(
                nameof (Source),
                typeof (string),
                typeof (FileImage),
                default (string),
                BindingMode.TwoWay,
                propertyChanged :
                (bindableObject, oldValue, newValue) => {
                    var p = newValue as string;
                    ((FileImage) bindableObject).Source = p;
                });

        public FileImage() {
        }

        string _sourcePath = null;
        new public string Source {
            get { return _sourcePath; }
            set {
                // Equal paths return early, so the base source is not reassigned.
                if ( _sourcePath == value ) return;
                base.Source = value;
                _sourcePath = value;
            }
        }
    }
}
