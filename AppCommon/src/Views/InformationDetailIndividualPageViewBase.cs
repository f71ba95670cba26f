/*
 * Base for a notice detail page that only sets a fixed title.
 */
namespace AppCommon.Views {

  public abstract class InformationDetailIndividualPageViewBase : PageViewBase {

    public InformationDetailIndividualPageViewBase() {
      _titleSub.Value = "お知らせ";
    }
  }

}
