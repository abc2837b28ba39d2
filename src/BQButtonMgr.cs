using UnityEngine;

/// <summary>
/// Marks a button group's object; BQRaiseStepBtn looks it up on its own object.
/// </summary>
public class BQButtonMgr : MonoBehaviour
{
}
