using UnityEngine;

//--------------------------------------------------------------------------------------------------
public class UIBaseView : MonoBehaviour
{
	public static UIBaseView curView;

	/// <summary>
	/// Makes this the scene's current view and tells it so.
	/// </summary>
	public void SetCurView()
	{
		curView = this;
		NotifyActive();
	}

	public virtual void NotifyActive()
	{
	}
}
