/*
 * Admin panel that sends five key/value price pairs to the server. Init caches the five input
 * pairs and wires the open button in the administration scene, plus the send and close buttons.
 * SendPrice posts the values, and AfterSendPrice reports the outcome.
 */
using UnityEngine;

public class ChangeShopPriceScene : MonoBehaviour {

    UIInput[] mInputKeys;
    UIInput[] mInputValues;

    public void Init()
    {
        mInputKeys = new UIInput[5];
        mInputValues = new UIInput[5];
        GameObject subObj = wlUtil.Find(gameObject, "bg_root/background/box2");
        for (int i = 0; i < 5; i++)
        {
            mInputKeys[i] = wlUtil.Find(subObj, "inputKey" + (i + 1).ToString() + "/input_here").GetComponent<UIInput>();
            mInputValues[i] = wlUtil.Find(subObj, "inputValue" + (i + 1).ToString() + "/input_here").GetComponent<UIInput>();
        }
        UIEventListener.Get(wlUtil.Find(UIManager.Instance.mAdministrationScene, "bg_root/background/shop_price_change/btn")).onClick = OpenChangePrice;
        UIEventListener.Get(wlUtil.Find(subObj, "sendBtn")).onClick = SendPrice;
        UIEventListener.Get(wlUtil.Find(gameObject, "bg_root/close_item")).onClick = CloseChangePrice;
    }

    void SendPrice(GameObject btn)
    {
        ActionParam param = new ActionParam();
        for (int i = 0; i < 5; i++)
        {
            // Parameter names are zero-based (inputKey0 to inputKey4), while the input objects are
            // numbered from 1. Empty inputs are sent as they are.
            param["inputKey" + i] = mInputKeys[i].value;
            param["inputValue" + i] = mInputValues[i].value;
        }
        UIManager.Instance.ShowLoading();
        // The loading overlay stays up until AfterSendPrice runs.
        Net.Instance.Send(20042, AfterSendPrice, param, true);
    }

    void AfterSendPrice(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        // A null result and a result of 0 or less both show the same failure message. A positive
        // result is shown between two localized strings.
        if(actionResult==null)
        {
         
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_scsb"));
            return;
        }
        int result = actionResult.Get<int>("result");
        if(result>0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_sccg")+result+Localization.Get("lbl_ngui_t"));
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_scsb"));
        }

    }

    /// <summary>
    /// Returns to the main menu, not to the administration scene this panel was opened from.
    /// </summary>
    void CloseChangePrice(GameObject btn)
    {
        gameObject.SetActive(false);
        UIManager.Instance.mMainMenu.SetActive(true);
    }

    void OpenChangePrice(GameObject btn)
    {
        UIManager.Instance.mAdministrationScene.SetActive(false);
        gameObject.SetActive(true);
        UIManager.Instance.mMainMenu.SetActive(false);
    }
}
