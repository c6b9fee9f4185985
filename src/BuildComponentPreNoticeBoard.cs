/// <summary>
/// BuildComponentPre subclass with empty init and load; save returns a new
/// SaveBuildComponentPreNoticeBoard.
/// </summary>
public class BuildComponentPreNoticeBoard : BuildComponentPre
{
	public void InitBuildComponentPreNoticeBoard()
	{
	}

	public void LoadBuildComponentPreNoticeBoard(SaveBuildComponentPreNoticeBoard save)
	{
	}

	public SaveBuildComponentPreNoticeBoard SaveBuildComponentPreNoticeBoard()
	{
		return new SaveBuildComponentPreNoticeBoard();
	}
}
