/*
 * Serializable payload for the one-way OnCallback operation, made of a flag and a string whose
 * field initializers give preset defaults when built with new.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public class CallbackData
  {
    private bool _boolValue = true;

    private string _stringValue = "Hello ";

    [DataMember]
    public bool BoolValue
    {
      get { return _boolValue; }
      set { _boolValue = value; }
    }

    [DataMember]
    public string StringValue
    {
      get { return _stringValue; }
      set { _stringValue = value; }
    }
  }
}
