/*
 * Test panel that reads a gold amount from a text field and, when it is positive, sends a chip
 * flying from a randomly picked player position.
 */
using UnityEngine;
using UnityEngine.UI;


public class DQChipTestUI : MonoBehaviour 
{
	public InputField	goldInput;
	public Transform	chipPanel;
	public RectTransform[] playerPositions;

	
	public static DQChipTestUI active;
	void	Awake()	{	active = this;}

	void Start () 
	{

	}
	
	void Update () 
	{

		
	}
	
	public void	OnFly()
	{
		int gold;
		// Non-numeric text counts as zero, so the field is cleared instead of a chip flying.
		if(!int.TryParse(goldInput.text, out gold))
		{
			gold = 0;
		}
		if(gold > 0)
		{
			BQChipFlier.Instance.FlyChip(playerPositions[Random.Range(0, BQGlobal.MaxPlayer)].localPosition, int.Parse(goldInput.text));
		}
		else
		{
			goldInput.text = string.Empty;
		}
	}
}
