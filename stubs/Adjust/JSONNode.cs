// Stand-in for the SimpleJSON classes bundled with the Adjust SDK (com.adjust.sdk.JSONNode,
// JSONClass), built on Newtonsoft.Json: a JSON object whose keys are set through a string indexer.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.adjust.sdk
{
    public class JSONNode
    {
        protected readonly JToken m_token;

        protected JSONNode(JToken token)
        {
            m_token = token;
        }

        public JSONNode this[string key]
        {
            set { ((JObject)m_token)[key] = value.m_token; }
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONNode(new JValue(value));
        }

        public override string ToString()
        {
            return m_token.ToString(Formatting.None);
        }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() : base(new JObject())
        {
        }
    }
}
