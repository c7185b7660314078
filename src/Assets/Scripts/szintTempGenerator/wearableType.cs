// The body slot a wearable goes on. fpscontroller indexes TWearablePos and weared by (int)wearableType,
// so those arrays have one entry per slot, in this order. Nose holds sunglasses (taking one off clears
// the sunglasses post-processing); Head holds hats and Mouth cigarettes.
public enum wearableType
{
    Head,
    Nose,
    Mouth,
}
