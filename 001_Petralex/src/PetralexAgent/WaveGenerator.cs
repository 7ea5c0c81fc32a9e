/*
 * Generates a stereo 16-bit cosine tone whose amplitude rises exponentially over the duration,
 * written to the left, right or both channels. The header and format chunk come from their own
 * classes. Save writes everything as a RIFF file, then patches the RIFF length field once the full
 * size is known.
 */
using System;
using System.IO;

namespace PetralexAgent
{
    public class WaveGenerator
    {
        private WaveHeader header;
        private WaveFormatChunk format;
        private WaveDataChunk data;

        public WaveGenerator(double duration, double fs, double freq, int channel)
        {
            header = new WaveHeader();
            format = new WaveFormatChunk();
            data = new WaveDataChunk();

            // tone starts at -duration·log10(2) and gains Lmax per frame, reaching 0 on the last
            // frame. Amplitude t therefore runs from 2^-duration up to 1, roughly doubling each
            // second; for 3 seconds it starts at 1/8.
            double t = 0, Lmax = duration * Math.Log10(2) / (fs * duration - 1),
                tone = -duration * Math.Log10(2);

            // Frame count, rounded. For example, 44100 × 3 gives 132300 frames.
            UInt32 samples = Convert.ToUInt32(fs * duration);
            data.shortArray = new short[samples * format.wChannels];

            int n = 0;
            // Two interleaved values per frame, left then right; n counts frames and drives the
            // cosine phase 2π·freq·n/fs.
            for (int s = 0; s < samples * 2; n++, s += 2)
            {
                t = Math.Pow(10, tone);
                tone += Lmax;
                switch (channel)
                {
                    case 0: // Обе колонки
                        // t never exceeds 1, so the peak 32680 stays inside the short range.
                        data.shortArray[s] = Convert.ToInt16(t * 32680 * Math.Cos(2 * Math.PI * freq / fs * n));
                        data.shortArray[s + 1] = Convert.ToInt16(t * 32680 * Math.Cos(2 * Math.PI * freq / fs * n));
                        break;
                    case 1: // Левая
                        data.shortArray[s] = Convert.ToInt16(t * 32680 * Math.Cos(2 * Math.PI * freq / fs * n));
                        data.shortArray[s + 1] = 0;
                        break;
                    case 2: // Правая
                        data.shortArray[s] = 0;
                        data.shortArray[s + 1] = Convert.ToInt16(t * 32680 * Math.Cos(2 * Math.PI * freq / fs * n));
                        break;
                    // Any other channel value leaves the zeros the new array already holds,
                    // producing silence.
                    default: // На тишину на всякий случай
                        break;
                }
            }

            // Byte size is the value count times bytes per sample; 264600 values at 16 bits give
            // 529200 bytes.
            data.dwChunkSize = (UInt32)(data.shortArray.Length * ((format.wBitsPerSample / 8)));

            // Zeroes the first 44100 frames, or the whole array if it is shorter. The i + 1 bound
            // stops before a lone last value.
            for (int i = 0; i < 44100 * 2 && i + 1 < data.shortArray.Length; i += 2)
            {
                data.shortArray[i] = 0;
                data.shortArray[i + 1] = 0;
            }
        }

        public void Save(string filePath)
        {
            // FileMode.Create overwrites any existing file at the path.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                Save(fs);
            }
        }

        public void Save(Stream stream)
        {
            // Fields are written in RIFF order: header, format chunk, then data chunk.
            using (SafeBinaryWriter writer = new SafeBinaryWriter(stream))
            {
                writer.Write(header.sGroupID.ToCharArray());
                writer.Write(header.dwFileLength);
                writer.Write(header.sRiffType.ToCharArray());

                writer.Write(format.sChunkID.ToCharArray());
                writer.Write(format.dwChunkSize);
                writer.Write(format.wFormatTag);
                writer.Write(format.wChannels);
                writer.Write(format.dwSamplesPerSec);
                writer.Write(format.dwAvgBytesPerSec);
                writer.Write(format.wBlockAlign);
                writer.Write(format.wBitsPerSample);

                writer.Write(data.sChunkID.ToCharArray());
                writer.Write(data.dwChunkSize);
                foreach (short dataPoint in data.shortArray)
                {
                    writer.Write(dataPoint);
                }

                // dwFileLength was written as 0 above. Seeking to absolute offset 4 overwrites it,
                // which assumes a seekable stream whose file begins at position 0.
                writer.Seek(4, SeekOrigin.Begin);
                uint filesize = (uint)writer.BaseStream.Length;
                // RIFF length excludes its own 8-byte id and size, so a 1000-byte stream gets 992.
                writer.Write(filesize - 8);
            }
        }
    }
}
