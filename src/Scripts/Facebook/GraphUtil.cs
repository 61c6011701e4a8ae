/*
 * Builds the Graph API path for a user's profile picture, adding only the query parameters that
 * were given.
 */
using System.Collections.Generic;

public static class GraphUtil
{
    // "/{id}/picture?width=..&height=..&type=..&redirect=false"
    public static string GetPictureQuery(string facebookID, int? width, int? height, string type, bool onlyURL)
    {
        List<string> parameters = new List<string>();
        if (width != null)
        {
            parameters.Add("width=" + width.Value);
        }
        if (height != null)
        {
            parameters.Add("height=" + height.Value);
        }
        if (type != null)
        {
            parameters.Add("type=" + type);
        }
        if (onlyURL)
        {
            parameters.Add("redirect=false");
        }

        string query = "/" + facebookID + "/picture";
        if (parameters.Count > 0)
        {
            // Parameters are joined in a fixed order. For example, id 42, width 50, no height,
            // type "square" and onlyURL true give
            // "/42/picture?width=50&type=square&redirect=false"; with no parameters the path is
            // just "/42/picture".
            query += "?" + string.Join("&", parameters);
        }
        return query;
    }
}
