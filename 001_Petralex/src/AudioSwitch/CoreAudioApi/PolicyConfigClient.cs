/*
 * Switches the Windows default audio endpoint for a role. It creates a fresh policy-config COM
 * object, calls SetDefaultEndpoint through whichever of three interfaces the object supports, and
 * releases the object afterward.
 */
using AudioSwitch.CoreAudioApi.Interfaces;

namespace AudioSwitch.CoreAudioApi
{
    /// <summary>
    /// Sets the specified (by ID) device as the default audio device.
    /// </summary>
    public class PolicyConfigClient
    {
        /// <summary>
        /// Returns null if no matching interface exists for this OS.
        /// </summary>
        private readonly IPolicyConfig _PolicyConfig = new _PolicyConfigClient() as IPolicyConfig;

        /// <summary>
        /// Tries IPolicyConfigX, then IPolicyConfig, then IPolicyConfigVista, and calls only the
        /// first one that casts. If none casts, nothing is changed and no error is raised. A
        /// failing HRESULT from the call becomes an exception through ThrowExceptionForHR.
        /// </summary>
        public void SetDefaultEndpoint(string devId, ERole eRole)
        {
            // Declared outside the try so the finally block can still release it when the
            // construction or the call throws.
            _PolicyConfigClient clientPolicyConfig = null;
            try
            {
                clientPolicyConfig = new _PolicyConfigClient();
                var pcxBase = clientPolicyConfig as IPolicyConfigX;
                var pcx64 = clientPolicyConfig as IPolicyConfig;
                var pcxVista = clientPolicyConfig as IPolicyConfigVista;
                if (pcxBase != null)
                {
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(pcxBase.SetDefaultEndpoint(devId, eRole));
                }
                else if (pcx64 != null)
                {
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(pcx64.SetDefaultEndpoint(devId, eRole));
                }
                else if (pcxVista != null)
                {
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(pcxVista.SetDefaultEndpoint(devId, eRole));
                }
            }
            finally
            {
                // FinalReleaseComObject drops every runtime-callable-wrapper reference at once, so
                // the object must not be touched after this.
                if (clientPolicyConfig != null && System.Runtime.InteropServices.Marshal.IsComObject(clientPolicyConfig))
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(clientPolicyConfig);
            }
        }
    }
}
