/*
 * Plays the reveal of a hidden bone. StartHiddenOpen sets the bone face, fades bg in from
 * transparent and starts a repeating heartbeat sound. Enabling the object shows the mask but keeps
 * it from responding. When the fade reaches full alpha, the Animator is turned off and the mask is
 * enabled, so the bone can only be uncovered after the fade. Disabling stops the fade and the
 * heartbeat and turns the Animator back on.
 */
using UnityEngine;
using System.Collections;

public class BQHiddenBoneOpener : MonoBehaviour
{
    public BQHiddenBoneMask mask;
    public BQBones          bone;
    public UnityEngine.UI.Image          bg;

    private Color           bgColor;

    private Animator        anim;
    private Coroutine       heartbitcrtn = null;
    /// <summary>
    /// Seconds between heartbeats after the first one.
    /// </summary>
    private float           sfxrate = 1.0f;

    public void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
    }

    public void OnEnable()
    {
        mask.gameObject.SetActive(true);
        mask.canactive = false;
    }

    public void OnDisable()
    {
        StopAllCoroutines();
        anim.enabled = true;
        BQUtil.StopCrtn(this, heartbitcrtn);
    }

    public IEnumerator HiddenOpenStartCrtn()
    {
        while (true)
        {
            // Alpha rises by one per second, so the fade lasts about a second.
            bgColor.a += Time.deltaTime;
            
            if (bgColor.a > 1)
            {
                bgColor.a = 1;
                bg.color = bgColor;
                break;
            }
            else
            {
                bg.color = bgColor;
                yield return null;
            }
        }

        anim.enabled = false;
        mask.canactive = true;
    }
    
    private IEnumerator HeartbitSfxCrtn()
    {
        float elapse = 0;
        BQSingleton<BQSoundManager>.Instance.PlaySfx("heartbeat");
        while (true)
        {
            elapse += Time.deltaTime;
            if (elapse > sfxrate)
            {
                elapse = 0;
                BQSingleton<BQSoundManager>.Instance.PlaySfx("heartbeat");
            }
            yield return null;
        }
    }

	public void StartHiddenOpen(int up, int down)
    {
		bone.SetBone(up, down);

        bgColor.a = 0;
        bg.color = bgColor;
        StartCoroutine(HiddenOpenStartCrtn());

        heartbitcrtn = StartCoroutine(HeartbitSfxCrtn());
    }

}
