// the developers' switches for a run
public class CMTestManager
{
	public static CMTestManager inst = new CMTestManager();

	public bool m_bBlockPoint = false;
	public bool m_bShowSeperater = false;
}
