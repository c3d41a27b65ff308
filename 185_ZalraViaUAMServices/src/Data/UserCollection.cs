using System;
using System.Collections.Generic;

namespace ZalraVia.UAMServices.Data
{
	/// <summary>
	/// 用户的集合
	/// </summary>
    [Serializable]
    public class UserCollection : List<User>
    {
    }
}
