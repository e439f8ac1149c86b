/*
 * Component with an empty render tree, so rendering it emits nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CyvaVel.Blazor.Client;

public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }
}
