/*
 * Holds a fixed body text for a sub-header cell on the sickness absence page. It hands the text to
 * the view when CellCreated supplies the view interface, so nothing is shown before that call.
 */
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
	public class ComeGoAbsenceSicknessBodyTextSubHeaderViewModel : ComeGoAbsenceBaseCellViewModel
	{
		private string _bodyText;
		private ComeGoAbsenceSicknessBodyTextSubHeaderInterface _viewInterface;

		public ComeGoAbsenceSicknessBodyTextSubHeaderViewModel(string bodyText)
		{
			_bodyText = bodyText;
		}

		public void CellCreated(ComeGoAbsenceSicknessBodyTextSubHeaderInterface viewInterface)
		{
			_viewInterface = viewInterface;
			_viewInterface.SetStaticText(_bodyText);
		}
	}

	public interface ComeGoAbsenceSicknessBodyTextSubHeaderInterface
	{
		void SetStaticText(string bodyText);
	}
}
