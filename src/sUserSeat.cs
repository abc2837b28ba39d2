/// <summary>
/// One seat of the table as the room variable "user_seats" holds it.
/// </summary>
public struct sUserSeat
{
	public int seatIndex;
	public int userId;			// 0 when nobody sits there
	public long userPot;
	public bool isPlaying;
	public bool doneBetting;
	public long lastBetAmount;
	public bool doneConfirm;
	public long chip;
	public long bankChip;
}
