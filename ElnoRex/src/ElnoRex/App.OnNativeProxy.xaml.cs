/*
 * Sets up the ElnoRex application object and builds three reusable circle visuals as data
 * templates stored in the app resources. The constructor hands the native proxy to AppBase, loads
 * the compiled XAML and sets the app name. LoadDataTemplate registers a factory under each of the
 * keys "Picture", "Dot2Button" and "BorderButton". Each factory builds a new view tree every time
 * the template is instantiated, so no view object is shared between consumers.
 */
using AppCommon;
using AppCommon.Effects;
using AppCommon.Utils;

using FFImageLoading.Transformations;
using FFImageLoading.Forms;

using Trading;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElnoRex.Controls;


namespace ElnoRex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : AppBase
	{
        /// <summary>
        /// The proxy goes only to the AppBase constructor; this class keeps no reference to it.
        /// </summary>
        public App(INativeProxy proxy) : base(proxy)
		{
			// Loads the resources declared in the XAML half of this partial class before AppName
			// is assigned.
			this.InitializeComponent();
            this.AppName = "ElnoRex";
		}

        ////////////////////////////////////////////////
        #region === プライベートメソッド ===

        #region [UI]
		/////////////////////////////////////////////
		protected override void LoadDataTemplate()
        {
            //----------  
            {
                // Picture
                var template = new DataTemplate(() =>
                {
                    var shape = new CircleShape();

                    // The Picture template is a single gradient-stroked circle with a stroke width
                    // of 4. InputTransparent lets touches pass through to whatever lies beneath
                    // it.
                    var view = new GradationView()
                    {
                        Direction = DrawingUtil.GradientDirection.Diagonal,
                        InputTransparent = true,
                        StrokeWidth = 4.0F
                    };

                    // Eight-digit hex values are read as AARRGGBB, so the leading FF makes both
                    // colors fully opaque.
                    view.GradientColors.Add(Color.FromHex( "FFFBB6CF" ));
                    view.GradientColors.Add(Color.FromHex( "FFF1085A" ));
                    
                    shape.AdjustShorter = false;
                    shape.Direction = true;
                    shape.Radius = 0.97F;
                    // Every circle in this file uses X and Y of 0.5 and differs only in Radius:
                    // 0.97, 0.9 and 0.99.
                    shape.X = 0.5F;
                    shape.Y = 0.5F;

                    view.Shapes.Add(shape);
                    return view;
                });

                // Assigning by key replaces any earlier template stored under "Picture".
                this.Resources["Picture"] = template;
            }

            //----------  
            {
                // Dot2 - Button
                var template = new DataTemplate(() =>
                {
                    var shape1 = new CircleShape();

                    // Bottom layer of Dot2Button: a filled circle at half opacity with no stroke.
                    var view1 = new ShapesView()
                    {
                        FillColor = Color.FromHex( "FFDDDDDD" ),
                        InputTransparent = true,
                        Opacity = 0.5,
                        StrokeWidth = 0
                    };

                    shape1.AdjustShorter = false;
                    shape1.Direction = true;
                    shape1.Radius = 0.9F;
                    shape1.X = 0.5F;
                    shape1.Y = 0.5F;

                    view1.Shapes.Add(shape1);
                    //----------  

                    var shape2 = new CircleShape();

                    // Top layer: the same gradient ring as Picture, with a thinner stroke of 3 and
                    // the same radius as the fill.
                    var view2 = new GradationView()
                    {
                        Direction = DrawingUtil.GradientDirection.Diagonal,
                        InputTransparent = true,
                        StrokeWidth = 3f
                    };

                    view2.GradientColors.Add(Color.FromHex( "FFFBB6CF" ));
                    view2.GradientColors.Add(Color.FromHex( "FFF1085A" ));

                    shape2.AdjustShorter = false;
                    shape2.Direction = true;
                    shape2.Radius = 0.9F;
                    shape2.X = 0.5F;
                    shape2.Y = 0.5F;

                    view2.Shapes.Add(shape2);

                    //----------
                    var grid = new Grid();

                    // Both children share the Grid's single cell, and later children draw above
                    // earlier ones. Adding view1 first keeps the ring on top of the fill.
                    grid.Children.Add(view1);
                    grid.Children.Add(view2);

                    return grid;
                });

                this.Resources["Dot2Button"] = template;
            }

            //----------  
            {
                // Boder - Button
                var template = new DataTemplate(() =>
                {
                    var shape = new CircleShape();

                    // BorderButton draws a dim gray disc at 0.4 opacity with no stroke. Unlike the
                    // other views, it does not set InputTransparent.
                    var view = new ShapesView()
                    {
                        FillColor = Color.DimGray,
                        Opacity = 0.4,
                        StrokeWidth = 0
                    };

                    shape.AdjustShorter = false;
                    shape.Direction = true;
                    shape.Radius = 0.99F;
                    shape.X = 0.5F;
                    shape.Y = 0.5F;

                    view.Shapes.Add(shape);
                    return view;
                });

                this.Resources["BorderButton"] = template;
            }
        }
		#endregion


		#endregion	
	}
}
