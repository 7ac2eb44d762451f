/*
 * Builds a page that, once created, migrates the TestModel table, saves one sample row and then
 * shows a version label, in that order.
 */
using LanriNia.DatabaseModel;
using LanriNia.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DbTestPage : ContentPage
    {
        public DbTestPage()
        {
            // This must run before InitTable so that dblbl exists when it is set.
            InitializeComponent();
            // InitTable is async void, so the constructor returns without waiting for it.
            InitTable();
        }
        async void InitTable()
        {
            DbTable<TestModel> db = new DbTable<TestModel>();

            await db.MigrateTable();

            var item = new TestModel
            {
                Version = "1.0",
                KeyId2 = 1,
                NewColumn = "21"
            };

            await db.SaveModal(item);

            // Reached only after the save completes.
            dblbl.Text = "Current db version 1.0";
        }
    }
}
