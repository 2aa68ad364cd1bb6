/*
 * Verbs accepted by IClient.Execute; GET has value 0.
 */
namespace OBRIVIK.MOB.COM.Rest
{
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        PATCH,
        DELETE
    }
}
