using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// A session of a game that shows phrases.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "PhraseGameSession")]
    [DataContract(IsReference = true)]
    public class PhraseGameSession : GameSession
    {
    }
}
