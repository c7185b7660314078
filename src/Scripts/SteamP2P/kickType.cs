// Why the host drops a client (sent with msgType.kick). Written and read as one byte, so the underlying type is byte.
public enum kickType : byte
{
    justKick,
    kicked,
    wrongPassword,
}
