namespace Daldevel.Stubs.WaylandCompositor;

internal sealed record Global(uint Name, string Interface, uint Version);
