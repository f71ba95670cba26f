/*
 * Declares the callbacks and flags an app supplies at start: page and tab setup functions, splash
 * and walk-through view checks, colour and component initialisers, and an action to run after
 * start.
 */
namespace AppCommon
{
  using System;
  using System.Collections.Generic;
  using Xamarin.Forms;

  public class AppStartParam
  {
    public bool UseMoreTab {get; set;}
    public Action<ViewMgr> SetVMToViewF {get; set;}
    public Action InitializeComponentF {get; set;}
    public Action SetColorF {get; set;}
    public Func<Tuple<Tuple<string, Func<Page>>[], Func<string>[]>> SetPagesPrmF {get; set;}
    public Func<View> AndroidSndSplashViewF {get; set;}
    public Func<View, bool> IsSndSplashViewF {get; set;}
    public Func<TabInfo[]> InitialViewF {get; set;}
    public Func<List<TabInfoEx>> InitExTabsF {get; set;}
    public bool IgnoreStartKey {get; set;}
    public bool IsWalkThroughShow {get; set;}
    public Func<View, bool> IsWalkThroughViewF {get; set;}
    public Action OnAfterStart {get; set;}
  }
}
