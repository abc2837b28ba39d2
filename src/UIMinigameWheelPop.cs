/*
 * Runs the prize wheel popup, where each spin costs tickets. ReadyToWheel resets the buttons,
 * pieces and lamps, and SetInfo fills the level, pot, chip and spin-count texts. OnStartWheel
 * checks the daily spins and tickets, then asks the server for a spin. The reply comes in through
 * SpinResult, which stores the outcome in result and starts StartWheelCrtn, which sets the speed,
 * and WheelingCrtn, which turns the wheel each frame while bwheeling is set. OnStopWheel runs
 * after maxwheeldur or when called directly, and starts StopWheelCrtn, which eases the wheel onto
 * the server's piece. ResultCrtn then plays the prize, chip and level-up effects and returns to
 * ReadyToWheel, while StopperTweenCrtn tilts the stopper pin as piece edges pass.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;

public class UIMinigameWheelPop : UIBasePop
{

  /// <summary>
  /// Outcome of one spin as the server reports it, kept from SpinResult until ResultCrtn finishes;
  /// lastuserchip is the chip total the count-up starts from.
  /// </summary>
  public struct sResult
  {
    public bool blvup;
    public int nprizenum;
    public long winamount;
    public int nwheellv;
    public long lastuserchip;
  }

  public static UIMinigameWheelPop active;

  public RectTransform wheel;
  public RectTransform stopper;
  public GameObject spinbtnGO;
  public GameObject stopbtnGO;
  public Button spinbtn;
  public Button stopbtn;
  public Animator stopbtnanim;
  public Text wheellvtxt;
  public Text basepottxt;
  public Text multipletxt;
  public Text mychiptxt;
  public Text todayspintxt;
  public Text bettxt;
  public Text credittxt;
  public Animator spinbtnAnim;
  public Animator toplampAnim;

  Coroutine startwheelcrtn;
  Coroutine stopwheelcrtn;
  Coroutine wheelingcrtn;
  Coroutine stoppercrtn;
  Coroutine resultcrtn;

  float elapse;
  /// <summary>
  /// While true, WheelingCrtn keeps turning the wheel; StopWheelCrtn clears it so that only its own
  /// rotation moves the wheel.
  /// </summary>
  bool bwheeling;
  /// <summary>
  /// Degrees per second the wheel turns clockwise; it is negative during the opening back spin,
  /// which also flips the direction of the stopper's tilt.
  /// </summary>
  float curwheelspeed;
  float curwheel360deg;
  Vector3 lastwheeldeg = Vector3.zero;
  Vector3 newwheelangle;

  public float wheelspeed = 2f;
  public float maxpieceanglespeed = 1f;
  public float maxstopperspeed = 0.15f;
  public float pieceangleunit = 20f;
  public float stopwheelspeedrate = 2f;
  public float backspinspeed = 2f;

  public float maxwheeldur = 5f;
  public float back_stopper_dur = 0.85f;
  public float back_wheel_dur = 1f;
  public LeanTweenType stopperbacktwt = LeanTweenType.easeInOutQuad;
  public LeanTweenType wheelbacktwt = LeanTweenType.easeInOutQuad;

  public Animator wheelaroundanim;

  public BQWheelPiece[] wheelpieces;

  public GameObject lvup_effect;
  public Image lvup_effect_lvimg;
  public Animator mychipanim;

  public RectTransform prizeeffect;
  public Text prizetxt;

  public RectTransform blankeffect;

  public Vector3 mychiptxtScale = new Vector3(1.2f, 1.2f, 1.2f);
  public float mychipanimspeed = 1.2f;

  sResult result;


  public override void Awake()
  {
    base.Awake();

    active = this;

    lastwheeldeg = wheel.eulerAngles;
    lvup_effect.SetActive(false);
  }

  /// <summary>
  /// On each open the popup resets to idle, refreshes the piece sprites and stops the background
  /// music, which OnDisable resumes.
  /// </summary>
  public void OnEnable()
  {
    ReadyToWheel();

    SetWheelPieces();

    BQSingleton<BQSoundManager>.Instance.StopBGM( "bgm" );
  }

  public void OnDisable()
  {
    if( BQSingleton<BQSoundManager>.Instance != null )
    {
      BQSingleton<BQSoundManager>.Instance.PlayBGM( "bgm" );

      BQSingleton<BQSoundManager>.Instance.StopSfx("wheel");
      BQSingleton<BQSoundManager>.Instance.StopSfx( "wheel_pin" );
      BQSingleton<BQSoundManager>.Instance.StopSfx( "wheel_score" );
    }
  }

  public void ReadyToWheel()
  {
    // Ends every running coroutine on this component, including ResultCrtn when it calls this as
    // its last step, before the stopper loop is restarted below.
    this.StopAllCoroutines();
    ActiveWheelBtn(false);

    foreach (BQWheelPiece wp in wheelpieces)
    {
      wp.Ready();
    }

    stoppercrtn = StartCoroutine(StopperTweenCrtn());

    wheelaroundanim.SetTrigger("normallamp");
    toplampAnim.SetTrigger("ready");

    // The button stays clickable even when its animation shows it as disabled, so OnStartWheel can
    // still show why a spin is refused.
    spinbtn.interactable = true;

    // A null user info skips the ticket check and counts as able to spin.
    if( BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max <= BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count )
    {
      spinbtnAnim.SetBool( "bDisable", true );
    }
    else if( BQSingleton<BQDataManager>.Instance.myUserInfo != null && BQSingleton<BQDataManager>.Instance.myUserInfo.ticket <= 0 )
    {
      spinbtnAnim.SetBool( "bDisable", true );
    }
    else
    {
      spinbtnAnim.SetBool( "bDisable", false );
    }
  }

  public void SetInfo( int nWheelLevel, int nWheelTodaySpinCount, int nWheelTodaySpinMax )
  {
    multipletxt.text = string.Empty;

    mychiptxt.text = "$" + BQSingleton<BQDataManager>.Instance.myUserInfo.chip.ToString( "#,##0" );
    credittxt.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString( "#,##0" );
    wheellvtxt.text = nWheelLevel.ToString();

    // Remaining spins over the daily maximum, e.g. a maximum of 5 with a count of 2 gives "3/5".
    todayspintxt.text = ( nWheelTodaySpinMax - nWheelTodaySpinCount ).ToString() + "/" + nWheelTodaySpinMax.ToString();

    Xl_wheel_level.Data data = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData( nWheelLevel );
    if( data != null )
    {
      basepottxt.text = "$" + data.base_chip.ToString( "#,##0" );
      bettxt.text = data.ticket.ToString();
    }
    else
    {
      basepottxt.text = "??";
      bettxt.text = "??";
    }

    result.lastuserchip = BQSingleton<BQDataManager>.Instance.myUserInfo.chip;
	}

  private void SetWheelPieces()
  {
    if( BQSingleton<BQDataManager>.Instance == null || BQSingleton<BQDataManager>.Instance.xlWheelWin == null )
    {
      return;
    }

    for( int i=0; i< wheelpieces.Length; i++ )
    {
      // Piece i takes its sprite from table row i + 1; a missing row leaves that piece's sprite as
      // it was.
      Xl_wheel_win.Data data = BQSingleton<BQDataManager>.Instance.xlWheelWin.GetData( i + 1 );
      if( data != null )
      {
        wheelpieces[i].SetSprite( data.sprname );
      }
    }
  }

	public void SpinResult( long nWinAmount, int nWheelNum, bool bWheelLevelUp )
  {
    credittxt.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString( "#,##0" );

    todayspintxt.text = ( BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max - BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count ).ToString() + "/" + BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max.ToString();

    result.blvup = bWheelLevelUp;
    // The server's piece number is one-based; it is stored zero-based because it indexes
    // wheelpieces and is multiplied by the 20-degree piece angle in StopWheelCrtn.
    result.nprizenum = nWheelNum - 1;
    result.nwheellv = BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_level;
    result.winamount = nWinAmount;

    OnServercmd_WheelStart();
	}

  public void OnCloseBtn()
  {
    ClearPop();
  }

  public void OnStartWheel()
  {
		// Cleared once a request is sent and set again in ReadyToWheel, so a second click cannot
		// send a second spin request.
		if( spinbtn.interactable == false )
    {
      return;
    }

    if( BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max <= BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count )
    {
      if (UIBaseScene.active != null)
      {
        UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.NotEnoughSpin"), null, true);
      }
      return;
    }
    if( BQSingleton<BQDataManager>.Instance.myUserInfo != null && BQSingleton<BQDataManager>.Instance.myUserInfo.ticket <= 0)
    {
      if ( UIBaseScene.active != null )
      {
        UIBaseScene.active.ActiveOneBtnMessagePop( LanguageManager.Instance.GetTextValue( "Error.NotEnoughTicket" ), null, true );
      }
      // Besides the message, this requests the WheelFailTicket placement from the Tapjoy manager.
      BQSingleton<BQTapjoyManager>.Instance.RequestPlacement( "WheelFailTicket" );
      return;
    }

    spinbtn.interactable = false;

    UIBaseScene.active.SendToServer_ReqSpinWheel();
  }

  public void OnServercmd_WheelStart()
  {
    // A stop sequence still running from an earlier spin would otherwise turn the wheel at the
    // same time as the new one.
    if( stopwheelcrtn != null ) { StopCoroutine( stopwheelcrtn ); }

    bwheeling = true;
    startwheelcrtn = StartCoroutine( StartWheelCrtn() );
    wheelingcrtn = StartCoroutine( WheelingCrtn() );
    
    ActiveWheelBtn(true);
    multipletxt.text = string.Empty;
  }

	public IEnumerator StartWheelCrtn()
	{
		elapse = 0;

		// Starts with a short back spin: each frame the speed is lerped toward 1, and the loop
		// ends once it reaches zero; e.g. from -2 at 60 frames per second, the first frame brings
		// it to -1.5.
		curwheelspeed = -backspinspeed;

		while( curwheelspeed<0f )
		{
			curwheelspeed = Mathf.Lerp( curwheelspeed, 1f, Time.deltaTime * 10f );
			yield return null;
		}

		BQSingleton<BQSoundManager>.Instance.PlaySfx( "wheel", false );
		wheelaroundanim.SetTrigger( "fastlamp" );
    
    curwheelspeed = wheelspeed;
		while (elapse < maxwheeldur)
		{
			elapse += Time.deltaTime;
			yield return null;
		}
    
    OnStopWheel();
  }

  IEnumerator WheelingCrtn()
  {
		while( bwheeling )
		{
			newwheelangle = wheel.eulerAngles;
			newwheelangle.z -= curwheelspeed * Time.deltaTime;
			wheel.eulerAngles = newwheelangle;
			yield return null;
		}
    yield break;
	}

  public void OnStopWheel()
	{
    if( startwheelcrtn != null )
    {
      StopCoroutine( startwheelcrtn );
    }
    
    // Forces a positive speed even when the stop comes during the back spin, so the stopper tilts
    // forward.
    curwheelspeed = wheelspeed;

    stopbtn.interactable = false;
    // Disabling the animator and resetting the scale leaves the stop button at rest rather than
    // frozen partway through its animation.
    stopbtnanim.enabled = false;
    stopbtnanim.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
    stopwheelcrtn = StartCoroutine( StopWheelCrtn() );
		wheelaroundanim.SetTrigger( "slowlamp" );

    BQSingleton<BQSoundManager>.Instance.StopSfx( "wheel" );
	}

  public IEnumerator StopWheelCrtn()
  {
    bwheeling = false;

    // Angles are read as 360 minus z, 20 degrees per piece. E.g. z 100 gives current piece
    // (int)260 / 20 = 13; for prize piece 5 and an offset of 4, 100 + 4 - 260 = -156, plus 720
    // because 13 > 5, so 564 degrees remain. The wheel always makes about one more full turn
    // before landing.
    float curwheelangle = Mathf.Abs( wheel.eulerAngles.z );
    int ncurprizenum = ( int )( 360 - curwheelangle ) / 20;

    // Random landing point inside the piece, in degrees from the piece's start.
    float angleinpiece = Random.Range( -4.7f, 12.5f );
    float targetangle = ( 20f * result.nprizenum ) + angleinpiece - ( 360f - curwheelangle );
    
    float stoprate = 1f ;

    targetangle += ncurprizenum > result.nprizenum ? 720f : 360f;
    targetangle = Mathf.Abs( targetangle );

    stoprate = targetangle / 720f;

    float rotval = 0f;

    while( true )
    {
      // Each frame turns by a share of the remaining angle, capped at wheelspeed × deltaTime and
      // never below 0.02 degrees, so the wheel slows near the target but cannot stall; the next
      // line keeps the last step from overshooting.
      rotval = Mathf.Clamp( Mathf.Lerp( 0f, targetangle, Time.deltaTime * stoprate * stopwheelspeedrate ), 0.02f, wheelspeed * Time.deltaTime );
      if( rotval > targetangle ) { rotval = targetangle; }
      targetangle -= rotval;

			wheel.Rotate( 0f, 0f, -rotval );
      
      if( targetangle < 0.01f )
      {
        break;
      }
      yield return null;
    }

    if( stoppercrtn != null )
    {
      StopCoroutine( stoppercrtn );
    }
    // Runs only when the pin is left tilted more than 10 degrees; a backward tilt reads near 360,
    // so rotval takes the tilt's size either way, e.g. 340 gives 20.
    if( stopper.eulerAngles.z > 10f )
    {
      rotval = stopper.eulerAngles.z < 45 ? stopper.eulerAngles.z : 360f - stopper.eulerAngles.z;


      float dur = back_stopper_dur * ( rotval / 30f );

      LeanTween.rotateZ( stopper.gameObject, 0f, dur ).setFrom( stopper.eulerAngles.z ).setEase( stopperbacktwt );


      newwheelangle = wheel.eulerAngles;
      // As the pin springs back, the wheel is pushed against its spin by 0.55 × tilt × tilt / 30
      // degrees, e.g. 16.5 for a 30-degree tilt; both durations scale by tilt / 30.
      newwheelangle.z += ( rotval * 0.55f ) * ( rotval / 30f );
      LeanTween.rotateZ( wheel.gameObject, newwheelangle.z, back_wheel_dur * ( rotval / 30f ) ).setFrom( wheel.eulerAngles.z ).setEase( wheelbacktwt );

      // Waits the longer of the two unscaled durations, which covers both scaled tweens whenever
      // the tilt is at most 30 degrees.
      yield return new WaitForSeconds( back_wheel_dur > back_stopper_dur ? back_wheel_dur : back_stopper_dur );

      stopper.eulerAngles = Vector3.zero;
    }

    resultcrtn = StartCoroutine( ResultCrtn() );
  }

  public IEnumerator ResultCrtn()
  {
    wheelaroundanim.SetTrigger( "blinklamp" );

    // nprizenum indexes wheelpieces directly, so it must be a valid zero-based piece index.
    wheelpieces[result.nprizenum].PrizeEffect();

    Xl_wheel_win.Data data = BQSingleton<BQDataManager>.Instance.xlWheelWin.GetData( result.nprizenum + 1 );
    if( data != null )
    {
      multipletxt.text = "X" + data.X.ToString();
    }
    else
    {
      multipletxt.text = "??";
    }

    if( data != null )
    {
      BQSingleton<BQSoundManager>.Instance.PlaySfx( data.sfx_name, false );
    }

    // Each effect waits for the one before it: the prize banner, then the chip count-up (only for
    // a win), then the level-up.
    yield return StartCoroutine( PrizeEffectCrtn() );

    if( result.winamount > 0 )
    {
      yield return StartCoroutine( UpdateMychiptextCrtn() );
    }

    if( result.blvup == true )
    {
      BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_level_up", false);

      if( lvup_effect != null )
      {
        // The level image is capped at 10, so levels above 10 reuse that sprite.
        lvup_effect_lvimg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetWheelLvSprite( Mathf.Min( result.nwheellv, 10 ) );
        lvup_effect.SetActive( true );
      }

      // Cleared so the level-up plays only once for this result.
      result.blvup = false;
      yield return new WaitForSeconds( 2.5f );

      if( lvup_effect != null )
      {
        lvup_effect.SetActive( false );
      }

      wheellvtxt.text = result.nwheellv.ToString();

      Xl_wheel_level.Data wheel_level_data = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData( result.nwheellv );
      if( wheel_level_data != null )
      {
        basepottxt.text = "$" + wheel_level_data.base_chip.ToString( "#,##0" );
        bettxt.text = wheel_level_data.ticket.ToString();
      }
      else
      {
        basepottxt.text = "??";
        bettxt.text = "??";      
      }
    }

    ReadyToWheel();
  }


  public IEnumerator PrizeEffectCrtn()
  {
    GameObject cureffect;
    // A zero win shows the blank banner and any other amount shows the prize banner with that
    // amount; either one stays for 2.6 seconds.
    if( result.winamount == 0 )
    {
      blankeffect.gameObject.SetActive( true );
      cureffect = blankeffect.gameObject;
    }
    else
    {
      prizeeffect.gameObject.SetActive( true );
      prizetxt.text = "$" + result.winamount.ToString( "#,##0" );
      cureffect = prizeeffect.gameObject;
    }

    BQSingleton<BQSoundManager>.Instance.PlaySfx( "wheel_win_coin", false );
    yield return new WaitForSeconds( 2.6f );
    
    cureffect.SetActive( false );
  }

	public IEnumerator UpdateMychiptextCrtn()
  {
		toplampAnim.SetTrigger( "result" );

    // Counts up from lastuserchip, stepping every 0.04 seconds by one frame's share of winamount,
    // at least 1. E.g. a win of 1,000 at 60 frames per second steps every third frame by 16, so
    // about 63 steps over roughly 3 seconds.
    long speed = result.winamount;
    long amount = result.winamount;
    float elapse = 0f;

    mychipanim.speed = mychipanimspeed;
    mychipanim.Play( "idle", 0 );

    while( amount > 0 )
    {
      if( elapse > 0.04f )
      {
        amount -= ( long )Mathf.Max( speed * Time.deltaTime, 1 );
        mychiptxt.text = "$" + ( result.lastuserchip + ( result.winamount - amount ) ).ToString( "#,##0" );
				BQSingleton<BQSoundManager>.Instance.PlaySfx( "wheel_score", false );
        mychipanim.SetTrigger( "add" );
        elapse = 0f;
      }

      elapse += Time.deltaTime;
      yield return null;
    }

    // The exact total is set whatever the last step left over, and lastuserchip keeps it as the
    // start for the next spin.
    result.lastuserchip += result.winamount;
    mychiptxt.text = "$" + result.lastuserchip.ToString( "#,##0" );

    mychipanim.ResetTrigger( "add" );
    yield return null;
  }

  IEnumerator StopperTweenCrtn()
  {
    float elapse = 0f;
    bool brestored = false;
    
    while( true ) 
    {
      elapse += Time.deltaTime;

      curwheel360deg = wheel.eulerAngles.z;
      
      float mag = ( lastwheeldeg - wheel.eulerAngles ).magnitude;

      // Position within the current piece. From 8 to 14 degrees the pin tilts by 45 × (p - 8) / 8,
      // e.g. 22.5 degrees at 12; past 14 it springs back, and below 8 it is left alone.
      float pieceangle = Mathf.Abs( ( 360f - curwheel360deg ) % pieceangleunit );

			if ( pieceangle > 8f )
      {
	      if( pieceangle < 14f )
	      {          
	        Vector3 newrot = stopper.eulerAngles;
	        if( curwheelspeed > 0f )
	        {
	          newrot.z = ( 45f ) * ( ( pieceangle - 8f ) / 8f );
	        }
	        else
	        {
	          newrot.z = -( ( 45f ) * ( ( pieceangle - 8f ) / 8f ) );
	        }
	        stopper.eulerAngles = newrot;

	        // The pin sound plays once per piece, on the first tilting frame after a spring-back.
	        if( brestored == true )
	        {
	          brestored = false;
	          BQSingleton<BQSoundManager>.Instance.PlaySfx( "wheel_pin", false );
	        }
	      }
	      else
	      {
	        RestoreStopperRot();

	        brestored = true;
	      }
      }

      lastwheeldeg = wheel.eulerAngles; 

      yield return null;
    }
  }

  /// <summary>
  /// Tilts the pin to angle over half of dur, then bounces it back to zero over the other half, the
  /// second tween delayed until the first ends.
  /// </summary>
  void AnimateStopper( float dur, float angle = 75f )
  {
    LeanTween.rotateZ( stopper.gameObject, angle, dur*0.5f ).setFrom( stopper.eulerAngles.z ).setEase( LeanTweenType.easeOutCubic );
    LeanTween.rotateZ( stopper.gameObject, 0f, dur*0.5f ).setFrom( angle ).setEase( LeanTweenType.easeOutBounce ).setDelay(dur*0.5f);
  }

  void RestoreStopperRot()
  {
    LeanTween.rotateZ( stopper.gameObject, 0f, 0.12f ).setFrom( stopper.eulerAngles.z ).setEase( LeanTweenType.easeOutBounce );
  }

  /// <summary>
  /// stop true swaps the spin button for the stop button and restarts its animation from the first
  /// frame; false shows the spin button and makes the stop button non-interactive.
  /// </summary>
  void ActiveWheelBtn( bool stop )
  {
    spinbtnGO.SetActive( !stop );
    stopbtnGO.SetActive( stop );

    stopbtn.interactable = stop;

    if( stop )
    {
      stopbtnanim.Play( "StopButton", 0, 0f );
      stopbtnanim.enabled = true;
    }
  }

}
