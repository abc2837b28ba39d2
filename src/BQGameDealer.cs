/*
 * Drives the dealer at the table. The gift and tip buttons either open the gift selector or send a
 * tip request to the server, and the speech coroutines show a randomly chosen localized line in a
 * chat balloon after a short delay. Lines come from the dealer speech table, grouped by speech
 * type when the component starts.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BQGameDealer : MonoBehaviour
{
    public BQChatBalloon giftchatballoon;
    public BQChatBalloon tipchatballoon;
    public RectTransform rectTrans;
    public RectTransform tipRect;
    Dictionary<string, List<string>> speeches = new Dictionary<string, List<string>>();

    // Use this for initialization
    void Start()
    {
        InitialDealerSpeech();
    }

    void InitialDealerSpeech()
    {
        Xl_dealer_speech data = BQSingleton<BQDataManager>.Instance.xlDealerSpeech;
        foreach (Xl_dealer_speech.Data d in data.data)
        {
            // Builds a list of keys per type; keys of the same type keep table order, and a new
            // type gets an empty list first.
            if (!speeches.ContainsKey(d.speech_type))
            {
                speeches.Add(d.speech_type, new List<string>());
            }
            speeches[d.speech_type].Add(d.speech_key);
        }
    }
    public void OnGiftBtn()
    {
        // Gifting and tipping need a running game in which the local player is not a spectator;
        // otherwise a localized error popup is shown.
        if (BQGameMode.active != null && !BQGameMode.active.IsOwnerSpectator())
        {
            UITableItemSelectPop.active.ActivePop();
            UITableItemSelectPop.active.SetInfo(99);
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.CannotGift"));
        }
    }
    public void OnTipBtn()
    {
        if (BQGameMode.active != null && !BQGameMode.active.IsOwnerSpectator())
        {
            // The request carries an empty parameter object, so only the command name is sent.
            BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("tip_dealer", new SFSObject()));
        }
        else
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.CannotTip"));
        }
    }

    public void OnSpeech(string type)
    {
        StartCoroutine(OnSpeechCrtn(type));
    }
    public IEnumerator OnSpeechCrtn(string type)
    {

        yield return new WaitForSeconds(1.5f);
        // Unknown types or empty lists show nothing; Random.Range excludes its upper bound, so
        // every key can be picked.
        if (speeches.ContainsKey(type) && speeches[type].Count > 0)
        {
            int speechidx = Random.Range(0, speeches[type].Count);
            giftchatballoon.Show(LanguageManager.Instance.GetTextValue(speeches[type][speechidx]));
        }
    }
    public void OnTip(string sender) //보낸사람
    {
        StartCoroutine(OnTipCrtn(sender));
    }

    public IEnumerator OnTipCrtn(string sender)
    {
        string type = "tip";
        yield return new WaitForSeconds(1.5f);
        if (speeches.ContainsKey(type) && speeches[type].Count > 0)
        {
            int speechidx = Random.Range(0, speeches[type].Count);
            string str = LanguageManager.Instance.GetTextValue(speeches[type][speechidx]);
            // Only a line with a closing brace after its first character is formatted, with the
            // sender inserted as argument {0}.
            if (str.IndexOf("}") > 0)
                str = string.Format(str, sender);
            tipchatballoon.Show(str);
        }
    }
}
