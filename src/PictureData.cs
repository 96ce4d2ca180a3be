/// <summary>
/// One of the user's pictures as the server lists it; the image itself is at ServingUrl.
/// </summary>
public class PictureData
{
	public long Id { get; set; }
	public string BlobKey { get; set; }
	public string ServingUrl { get; set; }
	public string Name { get; set; }
	public long TimeStamp { get; set; }
	public string Identifier { get; set; }
	public string Owner { get; set; }
}
