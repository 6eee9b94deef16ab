using System;
namespace org.json.me
{
    /// <summary>
    /// Implementers write their own JSON text, which must be valid JSON as it stands.
    /// </summary>
    public interface JSONString
    {
        /// <summary>The <code>toJSONString</code> method allows a class to produce its own JSON
        /// serialization.
        /// 
        /// </summary>
        /// <returns>A strictly syntactically correct JSON text.</returns>
        String toJSONString();
    }
}
