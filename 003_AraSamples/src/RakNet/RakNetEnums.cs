/*
 * Declares the RakNet enumerations for connection attempts and states, team joining, list kinds,
 * out-of-band identifiers, packet priority, plugin results, key modes, per-second statistics,
 * ready events, topology and UDP forwarding. No member has an explicit value, so each one's number
 * is its position from zero, and inserting or reordering members shifts every value after it.
 */
namespace RakNet
{
    public enum ConnectionAttemptResult
    {
        /// <summary>
        /// CONNECTION_ATTEMPT_STARTED is 0; the five members after it take 1 to 5.
        /// </summary>
        CONNECTION_ATTEMPT_STARTED,
        INVALID_PARAMETER,
        CANNOT_RESOLVE_DOMAIN_NAME,
        ALREADY_CONNECTED_TO_ENDPOINT,
        CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS,
        SECURITY_INITIALIZATION_FAILED
    }

    public enum ConnectionState
    {
        IS_PENDING,
        IS_CONNECTING,
        IS_CONNECTED,
        IS_DISCONNECTING,
        IS_SILENTLY_DISCONNECTING,
        IS_DISCONNECTED,
        IS_NOT_CONNECTED
    }

    public enum JoinTeamType
    {
        JOIN_ANY_AVAILABLE_TEAM,
        JOIN_SPECIFIC_TEAM,
        JOIN_NO_TEAM
    }

    public enum MultilistType
    {
        ML_UNORDERED_LIST,
        ML_STACK,
        ML_QUEUE,
        ML_ORDERED_LIST,
        ML_VARIABLE_DURING_RUNTIME
    }

    public enum OutOfBandIdentifiers
    {
        ID_NAT_ESTABLISH_UNIDIRECTIONAL,
        ID_NAT_ESTABLISH_BIDIRECTIONAL,
        ID_NAT_TYPE_DETECT,
        ID_ROUTER_2_REPLY_TO_SENDER_PORT,
        ID_ROUTER_2_REPLY_TO_SPECIFIED_PORT,
        ID_ROUTER_2_MINI_PUNCH_REPLY,
        ID_ROUTER_2_MINI_PUNCH_REPLY_BOUNCE,
        ID_XBOX_360_VOICE,
        ID_XBOX_360_GET_NETWORK_ROOM,
        ID_XBOX_360_RETURN_NETWORK_ROOM,
        ID_NAT_PING,
        ID_NAT_PONG
    }

    public enum PacketPriority
    {
        IMMEDIATE_PRIORITY,
        HIGH_PRIORITY,
        MEDIUM_PRIORITY,
        LOW_PRIORITY,
        /// <summary>
        /// NUMBER_OF_PRIORITIES is 4, the count of the priorities above it, so it serves as a
        /// length or loop bound rather than as a priority.
        /// </summary>
        NUMBER_OF_PRIORITIES
    }

    public enum PluginReceiveResult
    {
        /// <summary>
        /// Three outcomes for a plugin handling a packet; the names distinguish whether processing
        /// goes on and whether the packet is deallocated.
        /// </summary>
        RR_STOP_PROCESSING_AND_DEALLOCATE,
        RR_CONTINUE_PROCESSING,
        RR_STOP_PROCESSING
    }

    public enum PublicKeyMode
    {
        PKM_INSECURE_CONNECTION,
        PKM_ACCEPT_ANY_PUBLIC_KEY,
        PKM_USE_KNOWN_PUBLIC_KEY,
        PKM_USE_TWO_WAY_AUTHENTICATION
    }

    public enum RNSPerSecondMetrics
    {
        USER_MESSAGE_BYTES_PUSHED,
        USER_MESSAGE_BYTES_SENT,
        USER_MESSAGE_BYTES_RESENT,
        USER_MESSAGE_BYTES_RECEIVED_PROCESSED,
        USER_MESSAGE_BYTES_RECEIVED_IGNORED,
        ACTUAL_BYTES_SENT,
        ACTUAL_BYTES_RECEIVED,
        /// <summary>
        /// RNS_PER_SECOND_METRICS_COUNT is 7, the number of metrics declared before it.
        /// </summary>
        RNS_PER_SECOND_METRICS_COUNT
    }

    public enum ReadyEventSystemStatus
    {
        RES_NOT_WAITING,
        RES_WAITING,
        RES_READY,
        RES_ALL_READY,
        RES_UNKNOWN_EVENT
    }

    public enum TMTopology
    {
        TM_PEER_TO_PEER,
        TM_CLIENT_SERVER
    }

    public enum UDPForwarderResult
    {
        UDPFORWARDER_FORWARDING_ALREADY_EXISTS,
        UDPFORWARDER_NO_SOCKETS,
        UDPFORWARDER_BIND_FAILED,
        UDPFORWARDER_INVALID_PARAMETERS,
        UDPFORWARDER_NOT_RUNNING,
        UDPFORWARDER_SUCCESS,
        /// <summary>
        /// UDPFORWARDER_RESULT_COUNT is 6, one past the last result.
        /// </summary>
        UDPFORWARDER_RESULT_COUNT
    }
}
