using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace CityServer.GPServer
{
    // The pipes that the cross-section drawing (ProfileMapAnly, REST.5/REST.6/REST.3.svc) cuts and
    // draws, and that no part holds: written from GetIntersectPipeArray, which fills them from the
    // pipe's model string (GM: "C:" round, "S:" square, "O:" open drain, "B:" block of pipes), and
    // from the drawing code that reads them.
    public class BasePipeAttribute
    {
    }

    public class CirclePipeAttribute : BasePipeAttribute
    {
    }

    public class SquarePipeAttribute : BasePipeAttribute
    {
    }

    public class OpenDrainAttribute : BasePipeAttribute
    {
    }

    public class BlockPipeAttribute : BasePipeAttribute
    {
    }
}
