// Stand-in for the PLCs and the simulator, which are devices and a host program that these machines lack.
// Each PLC is an in-process object that keeps what the commands send to it and hands it back; which PLCs
// are attached (USB) or on the network comes from the lists below, filled by the start and by tests.
using System;
using System.Collections.Generic;

namespace PlcDevices
{
    public class Plc
    {
        public string Reference { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The IP address of an Ethernet PLC, null for one attached by USB.
        /// </summary>
        public string IpAddress { get; set; }

        public bool IsRunning { get; set; }

        public List<string> Application { get; set; }

        public string Metadata { get; set; }

        public string Settings { get; set; }

        public bool IsFlashingLeds { get; set; }

        /// <summary>
        /// Back to the state out of the box: stopped, with no application and no metadata.
        /// </summary>
        public void Initialize()
        {
            IsRunning = false;
            Application = null;
            Metadata = null;
        }
    }

    public static class PlcNetwork
    {
        /// <summary>
        /// The PLCs attached by USB.
        /// </summary>
        public static readonly List<Plc> Attached = new List<Plc>();

        /// <summary>
        /// The PLCs that answer a discovery on the local network.
        /// </summary>
        public static readonly List<Plc> Network = new List<Plc>();

        /// <summary>
        /// The PLCs that are reached only by their address.
        /// </summary>
        public static readonly List<Plc> Remote = new List<Plc>();

        public static Plc Simulator { get; private set; }

        public static event EventHandler Changed;

        public static void Add(List<Plc> list, Plc plc)
        {
            list.Add(plc);
            OnChanged();
        }

        public static void Remove(List<Plc> list, Plc plc)
        {
            list.Remove(plc);
            OnChanged();
        }

        /// <summary>
        /// The Ethernet PLC at this address, or null.
        /// </summary>
        public static Plc Find(string ipAddress)
        {
            return Network.Find(p => p.IpAddress == ipAddress) ?? Remote.Find(p => p.IpAddress == ipAddress);
        }

        public static Plc LaunchSimulator(string reference)
        {
            Simulator = new Plc { Reference = reference, Name = "Simulator" };
            OnChanged();
            return Simulator;
        }

        public static void StopSimulator()
        {
            Simulator = null;
            OnChanged();
        }

        private static void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }
}
