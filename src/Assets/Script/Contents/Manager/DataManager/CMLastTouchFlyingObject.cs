using System.Collections.Generic;
using gEnum;

// what the player had before a touch flying helper took over, to put back after the run
public class CMLastTouchFlyingObject
{
	public CMUi4TouchFlying.TouchFlyingPlayer player;
	public List<CMDataPlayerCharNode> lastCharNodes;
	public List<CMDataWandNode> lastWandNodes;
	public List<CMDataWingsNode> lastWingNodes;
	public CHAR_CODE lastCharCode;
	public WAND_CODE lastWandCode;
	public CHAR_CODE lastAttrWings1Code;
	public CHAR_CODE lastAttrWings2Code;
	public CHAR_CODE lastAttrWings3Code;
	public CHAR_CODE lastBuffWingCode;
}
