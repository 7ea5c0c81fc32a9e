/*
 * Data chunk of a WAV file: its id, byte size and 16-bit samples, starting empty.
 */
namespace PetralexAgent
{
    public class WaveDataChunk
    {
        public string sChunkID; // "data"
        public uint dwChunkSize;
        public short[] shortArray;

        public WaveDataChunk()
        {
            shortArray = new short[0];
            dwChunkSize = 0;
            sChunkID = "data";
        }
    }
}
