using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The meter book query of 158's RalveNia.DAL.SoldeNex.VelteFen that 224's DataAccess makes; nothing calls it through this interface.
    /// </summary>
    public interface IVelteFen
    {
    }
}
