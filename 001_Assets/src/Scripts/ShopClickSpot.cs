// Name only: CameraInputChecker walks the player to desiredPlayerLocation; on arrival the shop view changes to the one
// this spot leads to, as the game's ChangeCameraPlayer does between areas (its camera position and things to show or hide).
public class ShopClickSpot : ChangeCameraPlayer
{
	public void ClickedOn()
	{
		// The inherited Update then runs the approach and arrival for desiredPlayerLocation.
		clickedOn = true;
	}
}
