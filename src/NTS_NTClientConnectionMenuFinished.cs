/// <summary>
/// Has one bool field, Nothing, which defaults to false.
/// </summary>
public struct NTS_NTClientConnectionMenuFinished
{
	public bool Nothing;
}
