/// <summary>
/// Plain holder for one store product's id, type, price, currency, title and description.
/// </summary>
public class SkuDetailInfo
{
	public string productId;
	public string type;
	public string price;
	public decimal price_amount_micros;
	public string price_currency_code;
	public string title;
	public string description;
}
