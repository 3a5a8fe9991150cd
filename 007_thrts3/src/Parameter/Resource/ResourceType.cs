namespace thrts3.Parameter.Resource
{
    /// <summary>
    /// The faction resource slot a resource fills (RType): 0 is what the Brewery yields, 1 the trees,
    /// 2 what the Church yields.
    /// </summary>
    public enum ResourceType
    {
        Alchol,
        Wood,
        Faith,
    }
}
