namespace Coma.OutGame.Event
{
    using UnityEngine;
    using Coma.Data;


}
