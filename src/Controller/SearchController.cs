/*
 * Builds sorted lists of group elements and articles for a three-level drill-down over the groups
 * held by DatabaseAccess. Level 1 lists a main group's elements. Level 2 takes the articles of the
 * chosen level-1 element and collects the level-2 group's elements they carry. Level 3 intersects
 * the articles of the chosen level-1 and level-2 elements, then either collects their "Group3"
 * elements or returns those articles. Every result is ordered by SortNo, then by Name.
 */
using System.Collections.Generic;
using System.Linq;
using Dial.PlugInComponents.Model;
using Ninject;
using PremiumPlugInTemplate.Repository;

namespace PremiumPlugInTemplate.Controller
{
    internal class SearchController
    {
        private readonly DatabaseAccess _databaseAccess;

        [Inject]
        public QueryController Get { get; set; }

        [Inject]
        public FilterController FilterBy { get; set; }

        /// <summary>
        /// Key of the level-2 group, read from configuration resources. It is both the group whose
        /// elements are gathered at level 2 and the group searched for the chosen level-2 element
        /// at level 3.
        /// </summary>
        private readonly string _level2Group = PremiumPlugInTemplate.Resources.Configuration.Level2GroupKey;

        public SearchController(DatabaseAccess databaseAccess)
        {
            _databaseAccess = databaseAccess;
        }

        public List<GroupElement> GetGroupElements(string group)
        {
            return _databaseAccess.Groups[group].Elements.Values
                .OrderBy(x => x.SortNo)
                .ThenBy(x => x.Name)
                .ToList();
        }

        /// <summary>
        /// Gathers the elements of one group from each article's own Groups rather than from the
        /// database. Articles with null Groups or without that key contribute nothing. Distinct
        /// collapses repeats, so if two articles both carry element X, X appears once.
        /// </summary>
        public List<GroupElement> GetGroupElements(string group, List<Article> articles)
        {
            return articles
                .SelectMany(a =>
                {
                    if (a.Groups != null && a.Groups.ContainsKey(group))
                    {
                        return (IEnumerable<GroupElement>)a.Groups[group].Elements.Values;
                    }
                    return new List<GroupElement>();
                })
                .Distinct()
                .OrderBy(x => x.SortNo)
                .ThenBy(x => x.Name)
                .ToList();
        }

        public List<GroupElement> GetLevel1Elements(string mainGroup)
        {
            return _databaseAccess.Groups[mainGroup].Elements.Values
                .OrderBy(x => x.SortNo)
                .ThenBy(x => x.Name)
                .ToList();
        }

        public List<GroupElement> GetLevel2Elements(string mainGroup, string groupNameLevel1)
        {
            // First throws InvalidOperationException when no element has exactly this name, and
            // string Equals compares case-sensitively.
            List<Article> articlesLevel1 = _databaseAccess.Groups[mainGroup].Elements.Values
                .First(e => e.Name.Equals(groupNameLevel1))
                .UsedInArticles
                .Cast<Article>()
                .ToList();
            return GetGroupElements(_level2Group, articlesLevel1);
        }

        public List<GroupElement> GetLevel3Elements(string mainGroup, string groupNameLevel1, string groupNameLevel2)
        {
            // This query runs only when Intersect enumerates it.
            IEnumerable<Article> articlesLevel1 = _databaseAccess.Groups[mainGroup].Elements.Values
                .First(e => e.Name.Equals(groupNameLevel1))
                .UsedInArticles
                .Cast<Article>();
            IEnumerable<Article> articlesLevel2 = _databaseAccess.Groups[_level2Group].Elements.Values
                .First(e => e.Name.Equals(groupNameLevel2))
                .UsedInArticles
                .Cast<Article>();
            // Only articles found under both chosen elements remain, so their "Group3" elements
            // form the third level.
            return GetGroupElements("Group3", articlesLevel1.Intersect(articlesLevel2).ToList());
        }

        public List<Article> GetLevel3Articles(string mainGroup, string groupNameLevel1, string groupNameLevel2)
        {
            List<Article> articlesLevel1 = _databaseAccess.Groups[mainGroup].Elements.Values
                .First(e => e.Name.Equals(groupNameLevel1))
                .UsedInArticles
                .Cast<Article>()
                .ToList();
            List<Article> articlesLevel2 = _databaseAccess.Groups[_level2Group].Elements.Values
                .First(e => e.Name.Equals(groupNameLevel2))
                .UsedInArticles
                .Cast<Article>()
                .ToList();
            // Same intersection as in GetLevel3Elements, but the articles themselves are returned,
            // sorted like the element lists.
            return articlesLevel1.Intersect(articlesLevel2)
                .OrderBy(x => x.SortNo)
                .ThenBy(x => x.Name)
                .ToList();
        }
    }
}
