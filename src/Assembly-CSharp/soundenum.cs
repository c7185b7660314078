// The sound groups that soundMainScript keeps: soundMainScript.clips[(int)soundenum] holds each group's clips,
// so the clips array is filled in this order.
public enum soundenum
{
    shit,
    fart,
    burp,
}
