using System;
using System.ServiceModel;

namespace ValreviaDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T over net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The channel to the server; it is also an IClientChannel.
        /// </summary>
        public T Channel;

        /// <param name="address">The server's net.tcp endpoint address</param>
        /// <param name="securityMode">The NetTcpBinding's SecurityMode, by name (None, Transport)</param>
        public ServiceWrapper(string address, string securityMode)
        {
            NetTcpBinding binding = new NetTcpBinding((SecurityMode)Enum.Parse(typeof(SecurityMode), securityMode));
            Channel = new ChannelFactory<T>(binding, new EndpointAddress(address)).CreateChannel();
        }
    }
}
