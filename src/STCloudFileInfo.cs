/// <summary>
/// Holds one cloud file's name, save time, header and data sizes and validity flag.
/// </summary>
public class STCloudFileInfo
{
    public string FileName;
    public long SaveTime;
    public int SizeHead;
    public int SizeData;
    public bool IsCheckValid;
}
