/*
 * Parses the assigned JSON text on Start and logs the "name" field of each element in every
 * top-level array.
 */
using UnityEngine.Serialization;

using UnityEngine;
using LitJson;

public class JsonLoader : MonoBehaviour
{
    public TextAsset m_textAsset;
    JsonData m_jsonRoot;

    void Start()
    {
        if (m_textAsset != null)
        {
            m_jsonRoot = JsonMapper.ToObject(m_textAsset.text);
            foreach (string jsonKey in m_jsonRoot.Keys)
            {
                // Each top-level value is indexed as an array of objects that have a "name" key.
                for (int i = 0; i < m_jsonRoot[jsonKey].Count; i++)
                {
                    Debug.Log(m_jsonRoot[jsonKey][i]["name"].ToString());
                }
            }
        }
    }
}
