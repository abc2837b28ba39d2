/*
 * Shows one day of the daily bonus. SetInfo writes the reward caption and picks a reward sprite by
 * type, then shows the received or not-received image by comparing the day's ind with
 * eventInfo.last_weekly_bonus_idx. Received days get a plain check if they were already covered by
 * the index stored in PlayerPrefs the last time the popup was filled, and a check with effect
 * otherwise. UIDailyBonusPop calls SetInfo for each of the seven days.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIDailyBonusListItem : MonoBehaviour
{
    public Image imgReceived;
    public Image imgNotReceived;
    public Image imgReward;
    public Text txtReward;
    public GameObject goCheck;
    public GameObject goCheckWithEffect;

	public void SetInfo(Xl_Daily_Bonus.Data dailyBonusData)
    {
        // Placeholder text stays only when the record is null. For an unknown type, the count is
        // still appended after it.
        txtReward.text = "??" + "\n" + "??";

        if (dailyBonusData != null)
        {
            switch (dailyBonusData.type)
            {
                case "chip":
                    txtReward.text = "Chips" + "\n" + "<b>" + "$";
                    imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopChipSprite(dailyBonusData.product_image_name);
                    break;
                case "ticket":
                    txtReward.text = "Tickets" + "\n" + "<b>";
                    imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopTicketSprite(dailyBonusData.product_image_name);
                    break;
                case "diamond":
                    txtReward.text = "Diamonds" + "\n" + "<b>";
                    imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopDiamondSprite(dailyBonusData.product_image_name);
                    break;
            }

            // For a chip reward with count 5000, the text becomes "Chips\n<b>$5,000</b>".
            txtReward.text = txtReward.text + dailyBonusData.count.ToString("#,##0") + "</b>";

            // UIDailyBonusPop writes this key only after filling all rows, so the value read here
            // is the index from the previous fill.
            int nDailyBonusIndex = PlayerPrefs.GetInt("daily_bonus_index");

            // Days up to the server's last bonus index count as received.
            if (dailyBonusData.ind <= BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx)
            {
                imgReceived.gameObject.SetActive(true);
                imgNotReceived.gameObject.SetActive(false);
            }
            else
            {
                imgReceived.gameObject.SetActive(false);
                imgNotReceived.gameObject.SetActive(true);
            }

            if (imgReceived.gameObject.activeInHierarchy)
            {
                // Example: a stored index of 2 and a current index of 4 give days 1 and 2 a plain
                // check and days 3 and 4 the effect check. A stored index above the current one
                // makes every received day use the effect.
                if (dailyBonusData.ind <= nDailyBonusIndex &&
                    nDailyBonusIndex <= BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx)
                {
                    goCheck.SetActive(true);
                    goCheckWithEffect.SetActive(false);
                }
                else
                {
                    goCheck.SetActive(false);
                    goCheckWithEffect.SetActive(true);
                }
            }
            else
            {
                goCheck.SetActive(false);
                goCheckWithEffect.SetActive(false);
            }
        }
    }
}
