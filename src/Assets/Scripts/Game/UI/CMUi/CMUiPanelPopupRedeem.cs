// the redeem code popup
public class CMUiPanelPopupRedeem : CMUiPanelBehaviour
{
}
