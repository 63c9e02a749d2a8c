/*
 * The four HTTP request methods a REST client request can use.
 */
namespace RestFulClient
{
    public enum EnumHttpVerb
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
