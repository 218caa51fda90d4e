/*
 * Defines a controller class that holds one private device reference and has a parameterless
 * constructor.
 */
using ObnoZa.Lib.Core.Abstractions.Devices;
using Nito.AsyncEx.Synchronous;

namespace ObnoZa.Lib.Core.Experimental
{
    public class DeviceController
    {
        private ObnoZaDevice _device;

        public DeviceController()
        {
        }
    }
}
