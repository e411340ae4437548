/// <summary>
/// Internal class declared with no fields, properties or methods at all.
/// </summary>
internal class ModuleBootstrap
{
}
