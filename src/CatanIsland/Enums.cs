namespace CatanIsland
{
    public class AllCode {}
    public class FreeRoadLocations {}
    public enum PiceType {}
    public enum PlayerActionState {}
    public enum PlayerBehavior {}
}
