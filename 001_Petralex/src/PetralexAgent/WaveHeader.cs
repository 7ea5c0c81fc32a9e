namespace PetralexAgent
{
    public class WaveHeader
    {
        public string sGroupID; // RIFF
        /// <summary>
        /// Left 0 here; WaveGenerator.Save overwrites this position in the written file.
        /// </summary>
        public uint dwFileLength; // total file length minus 8, which is taken up by RIFF
        public string sRiffType; // always WAVE

        public WaveHeader()
        {
            this.dwFileLength = 0;
            this.sGroupID = "RIFF";
            this.sRiffType = "WAVE";
        }
    }
}
