/// <summary>
/// Holds one log page: its text lines, a selection flag, and isVO with voCharaID and voID.
/// </summary>
public class LogPage
{
    public string[] line;
    public bool isSelect;
    public bool isVO;
    public int voCharaID;
    public int voID;
}
