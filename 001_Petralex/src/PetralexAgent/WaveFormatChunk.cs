namespace PetralexAgent
{
    public class WaveFormatChunk
    {
        public string sChunkID; // "fmt "
        public uint dwChunkSize; // 16 for PCM
        public ushort wFormatTag; // 1: PCM
        public ushort wChannels;
        public uint dwSamplesPerSec;
        public uint dwAvgBytesPerSec;
        public ushort wBlockAlign;
        public ushort wBitsPerSample;

        public WaveFormatChunk()
        {
            // Stereo 16-bit PCM at 44100 Hz, the frames WaveGenerator writes.
            sChunkID = "fmt ";
            dwChunkSize = 16;
            wFormatTag = 1;
            wChannels = 2;
            dwSamplesPerSec = 44100;
            wBitsPerSample = 16;
            wBlockAlign = (ushort)(wChannels * (wBitsPerSample / 8));
            dwAvgBytesPerSec = dwSamplesPerSec * wBlockAlign;
        }
    }
}
