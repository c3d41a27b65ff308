/*
 * Empty serializable class with no members, fields or behaviour.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class Class1
    {
    }
}
