/*
 * Describes one batch of events together with the device, session, localization, product, SDK,
 * user and hardware context they travel with. Creation goes through Create. Its constructor
 * requires a machine id and product key from ConstantValuesProvider plus non-empty version
 * strings, then copies details from an IChunkSystemInfoService. Events, session id and most other
 * fields stay settable afterwards. Custom variables live in an array indexed by CvNum that grows
 * on demand and is exposed read-only.
 */
using System;
using System.Collections.Generic;

namespace AlraLioCore.WebEvent
{
    /// <summary>
    /// Class WebEventChunk
    /// </summary>
    public sealed class WebEventChunk
    {
        #region Property

        public string DeviceId { get; set; }

        public string SessionId { get; set; }

        public ChunkLocalization Localization { get; set; }

        public string BundleId { get; set; }

        public string ProductKey { get; set; }

        public string ProductBuildNumber { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string SDKVersion { get; private set; }

        public int UserId { get; set; }

        public ChunkHardwareInfo HardwareInfo { get; set; }

        /// <summary>
        /// Null until the first SetCustomVariable call. Its length is one past the highest slot set
        /// so far, and slots never set stay null.
        /// </summary>
        private ChunkCustomVariable[] _customVariables;
        /// <summary>
        /// Null before any variable is set; after that, a read-only wrapper over the current array.
        /// </summary>
        public IList<ChunkCustomVariable> CustomVariables => _customVariables != null ? Array.AsReadOnly(_customVariables) : null;

        public WebEvent[] Events { get; set; }

        public ICoreSettings CoreSettings { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WebEventChunk"/> class.
        /// </summary>
        private WebEventChunk(string productVersion, string productBuildNumber, IChunkSystemInfoService chunkSystemInfoService)
        {
            // All four checks run before any property is assigned, so a failed check throws
            // ArgumentException and no chunk is produced.
            if (string.IsNullOrEmpty(ConstantValuesProvider.MachineId))
                throw new ArgumentException("deviceId is null or empty");

            if (string.IsNullOrEmpty(ConstantValuesProvider.ProductKey))
                throw new ArgumentException("productKey is null or empty");

            if (string.IsNullOrEmpty(productBuildNumber))
                throw new ArgumentException("productBuildNumber is null or empty");
            if (string.IsNullOrEmpty(productVersion))
                throw new ArgumentException("productVersion is null or empty");
            DeviceId = ConstantValuesProvider.MachineId;
            Localization = new ChunkLocalization(chunkSystemInfoService.SystemLocalization, chunkSystemInfoService.AppLocalization);
            BundleId = chunkSystemInfoService.ProcName;
            ProductKey = ConstantValuesProvider.ProductKey;

            ProductBuildNumber = productBuildNumber;
            ProductVersion = productVersion;
            UserId = chunkSystemInfoService.UserId;
            SDKVersion = chunkSystemInfoService.SdkPlatformName + "-" + typeof(WebEventChunk).Assembly.GetName().Version;

            // Each chunk gets its own new CoreSettings object.
            CoreSettings = new CoreSettings();
        }

        public static WebEventChunk Create(string productVersion, string productBuildNumber, IChunkSystemInfoService chunkSystemInfoService)
        {
            return new WebEventChunk(productVersion, productBuildNumber, chunkSystemInfoService);
        }

        public void SetCustomVariable(CvNum num, string value, string name=null)
        {
            // One more than the slot number, which is the array length the slot needs; for
            // example, CvNum.Three is 2, so index is 3.
            var index = (int)num+1;
            if (_customVariables == null)
            {
                _customVariables=new ChunkCustomVariable[index];
            }
            else if (_customVariables.Length < index) 
            {
                // For example, with an array of length 3 and CvNum.Five (index 5), the three
                // entries are copied out, a length-5 array replaces the old one, and the entries
                // are copied back, leaving slot 3 null. A lower slot never shrinks the array.
                var tmp=new ChunkCustomVariable[_customVariables.Length];
                Array.Copy(_customVariables, tmp, _customVariables.Length);
                _customVariables=new ChunkCustomVariable[index];
                Array.Copy(tmp, _customVariables, tmp.Length);
            }
            // A null name is stored as an empty string, and setting the same slot again replaces
            // the earlier variable.
            var v = new ChunkCustomVariable {Value = value, Name = name ?? String.Empty};
            _customVariables[(int)num] = v;
        }
    }
}
