namespace Talneto.BaselineZ.Platform.Core.PropertyTemplates
{
    /// <summary>
    /// Registers the built-in property templates; calling it again changes nothing.
    /// </summary>
    public static class Initialize
    {
        public static void InitializeAll()
        {
            foreach (var template in JewelPropertyTemplate.All)
            {
                JewelPropertyTemplateMapper.Register(template);
            }
        }
    }
}
