namespace Stones
{
    public enum CardState {}
    public enum GameState {}
    public enum ReceiveMessageType {}
    public class DataResources {}
}
