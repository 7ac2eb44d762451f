/*
 * Exercises the pages that fetch or migrate data, the Android editor renderers, the storage
 * classes, the converters and the MD5 helper. Storage checks go through the generic DbTable<T> and
 * through per-table Db classes opened on the App.db3 file. The database is shared with the other
 * App tests, so rows written here use keys clear of the fixture's data and the login test's rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using LanriNia.CustomControls;
using LanriNia.DatabaseModel;
using LanriNia.Droid.CustomRenderers;
using LanriNia.Models;
using LanriNia.Services;
using LanriNia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class PagesAndStorageTests
    {
        readonly AppFixture app;

        public PagesAndStorageTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// On Unix, .NET resolves LocalApplicationData from XDG_DATA_HOME, which the fixture points
        /// at a fresh temporary folder.
        /// </summary>
        static string DbPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "App.db3");

        [Fact]
        public async Task FetchingWaiterPage_stores_entries_and_devices_then_opens_the_menu()
        {
            // Zed's company has one device with one entry; the other company's are not sent.
            Ui.Login("zed", "pw9");
            // Both tables are dropped first, so the rows checked below can only come from this
            // page's fetch.
            await new DbTable<DataEntry5>().DropTable();
            await new DbTable<Devices>().DropTable();
            // The page fetches for zed, the logged-in user, and ends on the menu page, which
            // WaitUntil watches for.
            Ui.Do(() => Application.Current.MainPage = new FetchingWaiterPage());
            Ui.WaitUntil(() => Application.Current.MainPage is MainPage);
            Ui.Settle();

            var quay = app.Entries.Single(e => e.Location == "Quay");
            var entry = (await new DbTable<DataEntry5>().GetTableList()).Single();
            // Quay's only entry is Good with count 1; Good is the second Feedback column, so D2 is
            // 1 and D1, the V.Good column, is 0.
            Assert.Equal((quay.Id, 13, "Quay", (short)0, (short)1), (entry.ID, entry.Device_Id, entry.Device_Location, entry.D1, entry.D2));
            Assert.Equal("Quay", (await new DbTable<Devices>().GetTableList()).Single().Device_Location);
            Assert.True((await new DbTable<AppStatusModel>().GetModel(1)).DataFetched);
        }

        [Fact]
        public async Task DbTestPage_migrates_saves_and_labels_the_version()
        {
            // The page is built on the main thread; the test polls its label until it reports
            // version 1.0, then expects a single TestModel row.
            var page = Ui.Get(() => new DbTestPage());
            Ui.WaitUntil(() => page.FindByName<Label>("dblbl").Text == "Current db version 1.0");
            var row = (await new DbTable<TestModel>().GetTableList()).Single();
            Assert.Equal(("1.0", "21"), (row.Version, row.NewColumn));
        }

        [Fact]
        public void Editor_renderers_are_registered_and_style_their_editor()
        {
            Assert.Equal(typeof(BoxEditorRenderer), Registrar.Registered.GetHandlerType(typeof(BoxEditor)));
            Assert.Equal(typeof(NoBorderEditorRenderer), Registrar.Registered.GetHandlerType(typeof(NoBorderEditor)));

            // Renderers are taken from the registrar with the Android application context and then
            // given a new editor.
            var box = Registrar.Registered.GetHandler<EditorRenderer>(typeof(BoxEditor), Android.App.Application.Context);
            box.SetElement(new BoxEditor());
            var border = (GradientDrawable)box.Control.Background;
            // The box editor's background must be a GradientDrawable with stroke width 3, the
            // given stroke colour and a fill colour of 0.
            Assert.Equal((3, Android.Graphics.Color.ParseColor("#ffbd87").ToArgb(), 0), (border.StrokeWidth, border.StrokeColor.Value.ToArgb(), border.Color));

            var plain = Registrar.Registered.GetHandler<EditorRenderer>(typeof(NoBorderEditor), Android.App.Application.Context);
            plain.SetElement(new NoBorderEditor());
            Assert.Equal((0, 0), (((GradientDrawable)plain.Control.Background).StrokeWidth, ((GradientDrawable)plain.Control.Background).Color));
            var detached = new BoxEditorRenderer(Android.App.Application.Context);
            // SetElement(null) must leave the renderer without a native control.
            detached.SetElement(null);
            Assert.Null(detached.Control);
        }

        [Fact]
        public async Task DbTable_upserts_by_id_and_migrations_keep_rows()
        {
            var table = new DbTable<TestModel>();
            await table.DropTable();
            // The second save with KeyId2 5 replaces the first, so key 5 reads b; key 7 was never
            // saved, so GetModel returns null.
            await table.SaveModal(new TestModel { KeyId2 = 5, Version = "a" });
            await table.SaveModal(new TestModel { KeyId2 = 5, Version = "b" });
            await table.SaveModal(new TestModel { KeyId2 = 6, Version = "c" });
            Assert.Equal("b", (await table.GetModel(5)).Version);
            Assert.Null(await table.GetModel(7));
            // MigrateTable keeps both rows, b and c.
            await table.MigrateTable();
            Assert.Equal(new[] { "b", "c" }, (await table.GetTableList()).Select(r => r.Version).OrderBy(v => v));
            // After DropTable the table reads as empty rather than failing.
            await table.DropTable();
            Assert.Empty(await table.GetTableList());
            // Saves that run at once each keep their row.
            await Task.WhenAll(Enumerable.Range(1, 8).Select(k => new DbTable<TestModel>().SaveModal(new TestModel { KeyId2 = k })));
            // The eight saves came from separate DbTable instances running together; all eight
            // rows must be present.
            Assert.Equal(8, (await table.GetTableList()).Count);

            var status = new DbTable<AppStatusModel>();
            var before = (await status.GetTableList()).Count;
            // Running the app's migration controller again must neither add nor remove
            // AppStatusModel rows.
            await MigrationService.DBMigrationController();
            Assert.Equal(before, (await status.GetTableList()).Count);
        }

        [Fact]
        public async Task Per_table_Db_classes_insert_then_update_their_row()
        {
            var status = new AppStatusDb(DbPath);
            var row = new AppStatusModel { DataFetched = false };
            // The same object is saved twice, first with DataFetched false and then true; exactly
            // one row carries its Key, and it reads true.
            await status.SaveFetchStatus(row);
            row.DataFetched = true;
            await status.SaveFetchStatus(row);
            Assert.True((await status.GetAppStatus(row.Key)).DataFetched);
            Assert.Single(await status.GetAllAppStatus(), r => r.Key == row.Key);

            var tokens = new NotificationTokenDb(DbPath);
            // Key 40 stays clear of token row 1, which the login test reads as the device token.
            await tokens.SaveFetchStatus(new NotificationToken { Key = 40, DeviceToken = "a" });
            await tokens.SaveFetchStatus(new NotificationToken { Key = 40, DeviceToken = "b" });
            Assert.Equal("b", (await tokens.GetToken(40)).DeviceToken);

            var entries = new DataEntry5Db(DbPath);
            // ID 4000 is above every fixture entry id (1 to 70) and device id (1 to 13), so these
            // rows never collide with fetched data.
            await entries.SaveDataEntry5(new DataEntry5 { ID = 4000, D1 = 1 });
            await entries.SaveDataEntry5(new DataEntry5 { ID = 4000, D1 = 2 });
            Assert.Equal(2, (await entries.GetAllDataAsync()).Single(e => e.ID == 4000).D1);

            var devices = new DevicesDb(DbPath);
            await devices.SaveDevice(new Devices { Device_Id = 4000, Device_Location = "x" });
            await devices.SaveDevice(new Devices { Device_Id = 4000, Device_Location = "y" });
            Assert.Equal("y", (await devices.GetAllDataAsync()).Single(d => d.Device_Id == 4000).Device_Location);

            var users = new UserDb(DbPath);
            // A fresh UserDb is opened after the drop, before row 1 is saved twice.
            await users.DropTable();
            users = new UserDb(DbPath);
            await users.SaveUserAsync(new UserTable { Key = 1, Userid = "7", Displayname = "a" });
            await users.SaveUserAsync(new UserTable { Key = 1, Userid = "7", Displayname = "b" });
            Assert.Equal("b", (await users.GetUserAsync()).Displayname);
        }

        [Fact]
        public void Md5_and_converters()
        {
            // The expected value is the lowercase hex MD5 of abc.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GenerateMD5Service.encodeMd5Hash("abc"));
            // BoolConverter turns true into false.
            Assert.Equal(false, new LanriNia.Converters.BoolConverter().Convert(true, null, null, null));
            var label = new Label { Text = "Location - Hall A\nQuiet" };
            var location = new LanriNia.Converters.ExtractLocation();
            // ExtractLocation reads the Label passed as its parameter. For Summary it takes the
            // text after Location - up to the line break; alert comes back as ALERT.
            Assert.Equal("Daily Summary of Hall A", location.Convert("Summary", null, label, null));
            Assert.Equal("ALERT", location.Convert("alert", null, label, null));
            var time = new DateTime(2026, 3, 5, 14, 30, 0, DateTimeKind.Utc);
            // TimeConverter shows a UTC time in local time, as dd MMM yyyy hh:mm tt.
            Assert.Equal(time.ToLocalTime().ToString("dd MMM yyyy hh:mm tt"), new LanriNia.Converters.TimeConverter().Convert(time, null, null, null));
        }
    }
}
