internal class ModuleBootstrap
{
}
