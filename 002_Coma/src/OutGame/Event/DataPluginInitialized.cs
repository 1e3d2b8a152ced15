/*
 * Event payload that carries one JSON object as its result.
 */
using UnityEngine;
using System.IO.Compression;
using Coma;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame.Event
{
  public struct DataPluginInitialized : EventData
  {
    /// <summary>
    /// Null unless assigned, since a default struct leaves it null.
    /// </summary>
    public JObject result;
  }
}
