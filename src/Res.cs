/// <summary>
/// The art as PNG bytes, one field per image. The art is missing: each field holds the same blank
/// 32 x 32 placeholder, in an array of its own.
/// </summary>
public class Res
{
	public static byte[] c0=Blank();
	public static byte[] c1=Blank();
	public static byte[] c2=Blank();
	public static byte[] c3=Blank();
	public static byte[] c4=Blank();
	public static byte[] c5=Blank();
	public static byte[] c6=Blank();
	public static byte[] c7=Blank();
	public static byte[] c8=Blank();
	public static byte[] c9=Blank();
	public static byte[] point=Blank();
	public static byte[] backspace=Blank();
	public static byte[] question=Blank();
	public static byte[] refr=Blank();
	public static byte[] panel=Blank();
	public static byte[] hurl=Blank();
	public static byte[] ball=Blank();
	public static byte[] block=Blank();

	static byte[] Blank()
	{
		return System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAAAAABWESUoAAAAFklEQVR42mP4TwAwjCoYVTCqYKQqAAA/aPwuqUTQyAAAAABJRU5ErkJggg==");
	}
}
