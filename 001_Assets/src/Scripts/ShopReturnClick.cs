// Name only: CameraInputChecker walks the player to desiredPlayerLocation; on arrival the shop view goes back to the one
// this click returns to: a ShopClickSpot leading back.
public class ShopReturnClick : ShopClickSpot
{
}
