/*
 * Turns a Photon WebRpc operation response into a read-only object that holds the RPC's name,
 * numeric return code, parameter dictionary and debug message. The constructor reads each value
 * from the response parameters. A missing entry, or one of another type, leaves its property null,
 * except the return code, which falls back to -1.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;

namespace ExitGames.Client.Photon
{
    internal class WebRpcResponse
    {
        public WebRpcResponse(OperationResponse response)
        {
            object returnValue;

            response.Parameters.TryGetValue(ParameterCode.UriPath, out returnValue);
            this.Name = returnValue as string;

            response.Parameters.TryGetValue(ParameterCode.WebRpcReturnCode, out returnValue);

            int returnCode = 0;
            if (returnValue != null)
            {
                // The boxed value must be exactly a byte for this unboxing cast to succeed; any
                // other boxed type throws InvalidCastException.
                returnCode = (byte)returnValue;
            }
            else
            {
                returnCode = -1;
            }

            this.ReturnCode = returnCode;

            response.Parameters.TryGetValue(ParameterCode.WebRpcParameters, out returnValue);
            this.Parameters = returnValue as Dictionary<string, object>;

            response.Parameters.TryGetValue(ParameterCode.WebRpcReturnMessage, out returnValue);
            this.DebugMessage = returnValue as string;
        }

        public string Name { get; private set; }

        public int ReturnCode { get; private set; }

        public string DebugMessage { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public string ToStringFull()
        {
            // The arguments are placed out of order, so the output reads Name=ReturnCode:
            // Parameters "DebugMessage".
            return string.Format("{0}={2}: {1} \"{3}\"", this.Name, SupportClass.DictionaryToString(this.Parameters), this.ReturnCode, this.DebugMessage);
        }
    } 
}
