/*
 * Flattens a tree view, or a node, into one list of the nodes beneath it by recursing through each
 * child collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace XmlProperty.Extensions
{
    public static class Extensions
    {
        public static List<TreeNode> Descendants(this TreeView tree)
        {
            var nodes = tree.Nodes.Cast<TreeNode>();
            // Deeper nodes come before their parents: root A with child B gives [B, A].
            return nodes.SelectMany(x => x.Descendants())
                        .Concat(nodes)
                        .ToList();
        }

        /// <summary>
        /// The node itself is excluded, so a leaf yields an empty list.
        /// </summary>
        public static List<TreeNode> Descendants(this TreeNode node)
        {
            var nodes = node.Nodes.Cast<TreeNode>().ToList();
            return nodes.SelectMany(x => x.Descendants())
                        .Concat(nodes)
                        .ToList();
        }
    }
}
