namespace ZMouseApi
{
    public interface IPacket
    {
        byte[] GetPacketBytes();
    }
}
