/// <summary>
/// Two modes, Normal and AddFirstAndExe; ShopWindow passes Normal to GetView.Create.
/// </summary>
public enum QueueType { Normal, AddFirstAndExe }
