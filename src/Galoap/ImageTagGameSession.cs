using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// A session of a game that shows images; the fill programs use it for every seeded game.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "ImageTagGameSession")]
    [DataContract(IsReference = true)]
    public class ImageTagGameSession : GameSession
    {
    }
}
