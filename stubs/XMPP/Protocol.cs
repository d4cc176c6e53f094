// Stand-in for the XMPP client library's protocol enums that the room callbacks carry
// (stanza error type/condition; multi-user-chat affiliation and role). Values are those the stand-in gives.
namespace XMPP.protocol.client
{
    public enum ErrorType { cancel, auth }
    public enum ErrorCode { Forbidden, ServiceUnavailable }
}

namespace XMPP.protocol.x.muc
{
    public enum Affiliation { none }
    public enum Role { participant }
}
