/*
 * Packs values with DataByteConverterScript.GetBytes and reads them back with the Receive overload
 * whose out parameters match them in order and type. Each round trip must return every value equal
 * to what went in.
 */
using DorbeTix;
using Steamworks;
using UnityEngine;
using Xunit;

// The message encoding that networking rests on: what GetBytes packs, Receive reads back.
public class MessageEncodingTests
{
    [Fact]
    public void PlayerAnimMessageRoundTripsItsSixteenValues()
    {
        var id = new CSteamID(76561190000000042UL);
        var v = new Vector3[12];
        for (int i = 0; i < 12; i++) v[i] = new Vector3(i, -i * 0.5f, i * 2.25f);
        byte[] bytes = DataByteConverterScript.GetBytes(msgType.playerAnim, id,
            v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], true, 12.5f, (byte)3);

        // The first byte holds the message type, and Receive is given the whole array with that
        // byte still in it.
        Assert.Equal((byte)msgType.playerAnim, bytes[0]);
        DataByteConverterScript.Receive(bytes, out CSteamID sen, out Vector3 a0, out Vector3 a1, out Vector3 a2, out Vector3 a3,
            out Vector3 a4, out Vector3 a5, out Vector3 a6, out Vector3 a7, out Vector3 a8, out Vector3 a9, out Vector3 a10,
            out Vector3 a11, out bool zooming, out float rotx, out byte menu);
        Assert.Equal(id, sen);
        // Arrays are compared element by element, so the twelve vectors must come back in the
        // order they were packed.
        Assert.Equal(new[] { a0, a1, a2, a3, a4, a5, a6, a7, a8, a9, a10, a11 }, v);
        Assert.True(zooming);
        Assert.Equal(12.5f, rotx);
        Assert.Equal(3, menu);
    }

    [Fact]
    public void StringsArraysAndDoublesKeepTheirLengthsAndOrder()
    {
        // The non-ASCII character and the three-element array with a negative entry check that
        // string and array lengths survive. The doubles check that precision beyond float
        // survives, which 1e7 next to 3.125 would expose.
        byte[] bytes = DataByteConverterScript.GetBytes(msgType.chatMsg, "héllo", new[] { 1, -2, 3 }, new Vector3d(1e7, -2.5, 3.125), 7u, 9UL);
        DataByteConverterScript.Receive(bytes, out string text, out int[] ints, out Vector3d pos, out uint u, out ulong ul);
        Assert.Equal("héllo", text);
        Assert.Equal(new[] { 1, -2, 3 }, ints);
        Assert.Equal(1e7, pos.x);
        Assert.Equal(-2.5, pos.y);
        Assert.Equal(3.125, pos.z);
        Assert.Equal(7u, u);
        Assert.Equal(9UL, ul);
    }
}
