/*
 * Supplies fixed sample data for a summary page: two named groups of categories, each category
 * carrying a name, a count and a toggle state. AllCategories builds a new Categories dictionary on
 * every read, so changes made to one returned instance are not seen on the next read.
 */
using System.Collections.Generic;

namespace LanriNia.ViewModel
{
    public class SummaryPageDummyViewModel
    {
        public Categories AllCategories => new Categories();
    }

    public class Category
    {
        public string Name { get; set; }
        public int TotalWordCount { get; set; }
        public bool IsToggled { get; set; }
    }

    public class Categories : Dictionary<string, List<Category>>
    {
        public Categories()
        {
            // Groups are added with Dictionary.Add, which throws on a duplicate key, so each group
            // name must stay unique.
            Add("Available Categories", new List<Category>
            {
                new Category
                {
                    Name = "Test1",
                    TotalWordCount = 10,
                    IsToggled = true
                },
                new Category
                {
                    Name = "Test2",
                    TotalWordCount = 25,
                    IsToggled = true
                },
                new Category
                {
                    Name = "Test3",
                    TotalWordCount = 20,
                    IsToggled = false
                }
            });

            Add("Other Categories", new List<Category>
            {
                new Category
                {
                    Name = "Test-N1",
                    TotalWordCount = 30,
                    IsToggled = true
                },
                new Category
                {
                    Name = "Test-N2",
                    TotalWordCount = 50,
                    IsToggled = false
                }
            });
        }
    }
}
