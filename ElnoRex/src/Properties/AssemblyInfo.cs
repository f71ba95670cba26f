// Every XAML view of the assembly is compiled (XamlC), as the views that name XamlCompilation are:
// loaded at run time instead, a view that sets RoundRectView.CornerRadius (which hides BoxView's)
// fails with an ambiguous match.
[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
