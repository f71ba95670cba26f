/*
 * Base for a notice detail page that only sets a fixed title.
 */
namespace AppCommon.Views {

  public abstract class InformationDetailGeneralPageViewBase : PageViewBase {

    public InformationDetailGeneralPageViewBase() {
      _titleSub.Value = "お知らせ";
    }
  }

}
