// Stand-in for the Photon client library (old LoadBalancing API), in the shape SteamPhotonGameClient
// compiles against: the data types and codes, shared with the room server of stubs/server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }

    public enum DebugLevel
    {
    }

    /// <summary>
    /// Connection states reported to LoadBalancingClient.OnStatusChanged.
    /// </summary>
    public enum StatusCode
    {
        Connect,
        Disconnect,
        DisconnectByServer,
        DisconnectByServerLogic,
        DisconnectByServerUserLimit,
        Exception,
        ExceptionOnConnect,
        ExceptionOnReceive,
        SecurityExceptionOnConnect,
        TimeoutDisconnect
    }

    /// <summary>
    /// A key/value table as Photon sends it. Reading a missing key gives null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }

    /// <summary>
    /// An event from the server: its code and parameters. Reading a missing parameter gives null.
    /// </summary>
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte key]
        {
            get
            {
                object value;
                Parameters.TryGetValue(key, out value);
                return value;
            }
            set { Parameters[key] = value; }
        }
    }

    /// <summary>
    /// The server's answer to an operation. Reading a missing parameter gives null.
    /// </summary>
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte parameterCode]
        {
            get
            {
                object value;
                Parameters.TryGetValue(parameterCode, out value);
                return value;
            }
            set { Parameters[parameterCode] = value; }
        }
    }

    public class SupportClass
    {
        /// <summary>
        /// Renders a dictionary as "{key=value, ...}", nested dictionaries the same way.
        /// </summary>
        public static string DictionaryToString(IDictionary dictionary)
        {
            if (dictionary == null)
            {
                return "null";
            }

            StringBuilder text = new StringBuilder("{");
            bool first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (!first)
                {
                    text.Append(", ");
                }
                first = false;
                text.Append(entry.Key).Append('=');
                IDictionary nested = entry.Value as IDictionary;
                text.Append(nested != null ? DictionaryToString(nested) : (entry.Value == null ? "null" : entry.Value.ToString()));
            }
            return text.Append('}').ToString();
        }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class ErrorCode
    {
        public const int Ok = 0;
        public const int InvalidAuthentication = 1;
        public const int NotAuthenticated = 2;
        public const int GameDoesNotExist = 3;
        public const int GameFull = 4;
        public const int GameClosed = 5;
    }

    public class EventCode
    {
        public const byte Join = 255;
        public const byte Leave = 254;
        public const byte PropertiesChanged = 253;
    }

    public class OperationCode
    {
        public const byte JoinRandomGame = 225;
        public const byte JoinGame = 226;
        public const byte CreateGame = 227;
        public const byte JoinLobby = 229;
        public const byte WebRpc = 219;
        public const byte SetProperties = 252;
        public const byte Leave = 254;
        public const byte Authenticate = 200;
        public const byte RaiseEvent = 201;
    }

    public class ParameterCode
    {
        public const byte RoomName = 255;
        public const byte ActorNr = 254;
        public const byte IsInactive = 233;
        public const byte UserId = 200;
        public const byte Secret = 201;
        public const byte Properties = 202;
        public const byte ActorList = 203;
        public const byte Data = 204;
        public const byte Code = 205;
        public const byte UriPath = 209;
        public const byte WebRpcParameters = 208;
        public const byte WebRpcReturnCode = 207;
        public const byte WebRpcReturnMessage = 206;
    }
}
