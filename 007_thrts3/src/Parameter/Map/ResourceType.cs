/*
 * Lists the resource kinds Alchohole, Faith and Tree, with None last.
 */
namespace thrts3.Parameter.Map
{
    public enum ResourceType
    {
        Alchohole,
        Faith,
        Tree,
        None,
    }
}
