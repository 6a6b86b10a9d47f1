/// <summary>
/// Callback type that takes one BubbleAd and returns nothing.
/// </summary>
public delegate void BubbleAction(BubbleAd bubble);
