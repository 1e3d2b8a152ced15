namespace Coma.OutGame.Event
{
    using UnityEngine;
    using Coma.Base;
    using Coma.Client;
    using Coma.Data;


}
