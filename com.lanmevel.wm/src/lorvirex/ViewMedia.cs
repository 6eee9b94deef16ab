/*
 * Builds a category screen from a category JSON object and refills its scroll area one page at a
 * time. The constructor renames the three top-level categories and, for the root video category,
 * injects entries into its contents. It then lays out the bars, gives the scroll view the space
 * left over and calls onData for page 1. onData rebuilds the scroll view from the featured array
 * and the current page slice of contents, focuses the first focusable leaf and hands over to
 * AppDataView for the repaint. Pound and star change page by calling onData again with the stored
 * JSON, while up, down and pointer release refresh the info panel.
 */
using System;
using org.json.me;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.toolkit.util;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    /// <summary>
    /// Category screen: an optional search bar and info panel, a featured strip and a paged grid
    /// with NUMBER_PER_PAGE items per page.
    /// </summary>
    public class ViewMedia : AppDataView
    {
        /// <summary>
        /// unchecked is needed because 0xFFEDF5FD exceeds int.MaxValue; the cast keeps the bits as
        /// a negative int.
        /// </summary>
        public const int COLOR_FEATURE_BG = unchecked((int)0xFFEDF5FD);

        /// <summary>
        /// Null unless hasInfo was given; every use checks for that.
        /// </summary>
        private ContentInfo contentInfo;

        // for pager
        private int totalPage;
        /// <summary>
        /// currentPage is 1-based; totalPage is 0 for an empty category, so the pound key then does
        /// nothing.
        /// </summary>
        private int currentPage;

        public ViewMedia(JSONObject category, bool isRoot, bool hasSearch, bool hasInfo)
            : base(category)
        {
            this.isRoot = isRoot;

            // Only the three exact names below are replaced with strings from App.getString; any
            // other name, or "unknown" when the field is missing, is shown as it is.
            string name = category.optString("name", "unknown");
            if (name.Equals("ALL VIDEO CLIPS")) {
                name = App.getString(App.MENU_MAIN_CLIPS);

                if (this.isRoot) {
                    // Insert categories

                    try {
                        JSONArray contents = category.optJSONArray("contents");
                        // A missing contents array is created and stored back into the category,
                        // so onData later sees the injected entries.
                        if (contents == null) {
                            contents = new JSONArray();
                            category.put("contents", contents);
                        }
                        JSONObject data1 = contents.optJSONObject(0);
                        // An entry is inserted only when its slot does not already hold the
                        // expected id; the category JSON is changed in place.
                        if (data1 == null || !data1.optString("id").Equals(App.CAT_POPULAR_ID)) {
                            data1 = new JSONObject("{id: \"-1\","
                                + "name: \"" + App.getString(App.MENU_OPTION_TOP_TEN) + "\","
                                + "type: " + App.CONTENT_TYPE_VIDEO_CLIPS + ","
                                + "descr: \"" + App.getString(App.DESC_TOP_TEN) + "\","
                                + "isCategory: true}");
                            contents.insertAt(0, data1);
                        }

                        JSONObject data2 = contents.optJSONObject(1);
                        if (data2 == null || !data2.optString("id").Equals(App.CAT_RECOMMENDED_ID)) {
                            // Resume play
                            data2 = new JSONObject("{id: \"-3\","
                                + "name: \"" + App.getString(App.MENU_OPTION_RECOMMENDED) + "\","
                                + "type: " + App.CONTENT_TYPE_VIDEO_CLIPS + ","
                                + "descr: \"" + App.getString(App.DESC_RECOMMENDED) + "\","
                                + "isCategory: true}");
                            contents.insertAt(1, data2);
                        }

                        // After the two inserts the array holds at least 2 entries. The local
                        // entry goes to index 3 when there are more than 3 entries and to index 2
                        // otherwise, so an empty list ends up as the two inserted entries followed
                        // by the local one.
                        int i = contents.Length > 3 ? 3 : 2;
                        JSONObject data3 = contents.optJSONObject(i);
                        if (data3 == null || !data3.optString("id").StartsWith("file:")) {
                            // Play local media is handled through a contentprofile
                            contents.insertAt(i, App.createLocalCategory());
                        }
                    }
                    catch (JSONException) { }
                }
            } else if (name.Equals("ALL LIVE VIDEO")) {
                name = App.getString(App.MENU_MAIN_TV);
            } else if (name.Equals("ALL LIVE AUDIO")) {
                name = App.getString(App.MENU_MAIN_RADIO);
            }

            titleBar = new TitleBar(name, width);
            navigateBar = new NavigateBar(width, App.getSectionIndex());
            // Root views show Exit on the left soft key and others show Back; the right key always
            // opens options.
            menuBar = new MenuBar(width,
                isRoot ? App.BUTTON_EXIT : App.BUTTON_BACK,
                App.BUTTON_OPTION);

            // The scroll view gets whatever height the fixed bars, and the optional search bar and
            // info panel, leave over.
            int contentHeight = height - titleBar.getHeight() - NavigateBar.HEIGHT - MenuBar.HEIGHT;
            SearchBar search = null;
            if (hasSearch) {
                search = new SearchBar(width);
                contentHeight -= SearchBar.HEIGHT;
            }
            if (hasInfo) {
                contentInfo = new ContentInfo(getContentWidth());
                contentHeight -= contentInfo.getHeight();
            }
            ssvContents = new ShadowScrollView(width, contentHeight);

            setLayout(new SimpleLayout());

            this.addSubview(titleBar);
            if (hasSearch) {
                this.addSubview(search);
            }
            if (hasInfo) {
                this.addSubview(contentInfo);
            }
            this.addSubview(ssvContents);
            this.addSubview(navigateBar);
            this.addSubview(menuBar);

            // counting pages
            int count = category.optInt("immediateContentsCount", 0);
            totalPage = (count / App.NUMBER_PER_PAGE)
                + ((count % App.NUMBER_PER_PAGE) == 0 ? 0 : 1);
            // Set before onData, which reads it to choose the page slice.
            currentPage = 1;    // starting from page 1

            onData(category);
        }

        public override void setFocused(bool focused)
        {
            base.setFocused(focused);

            // The info panel scrolls back to its start each time the view gains focus.
            if (focused && contentInfo != null) {
                contentInfo.resetScroll();
            }
        }

        public void updateInfo()
        {
            Component component = getActiveLeafComponent();
            if (contentInfo != null && component is ContentListItem) {
                JSONObject content = ((ContentListItem)component).getActionData();
                // Reference comparison: the panel is refreshed only when the focused item's data
                // object is a different object.
                if (content != contentInfo.getContent()) {
                    contentInfo.setContent(content);
                    contentInfo.setValid(false);
                }
            }
        }

        public override int onKeyPressed(int keyCode)
        {
            bool reposition = keyCode == KeyConstants.VK_DOWN || keyCode == KeyConstants.VK_UP;

            switch (keyCode)
            {
                case KeyConstants.VK_POUND:
                    // Pound moves forward and star moves back, and both are consumed even on the
                    // first or last page. The grid is rebuilt from the stored JSON, and
                    // updateFocus picks up the new first leaf.
                    if (currentPage < totalPage) {
                        currentPage++;
                        onData(viewData);
                        updateFocus();  // set to master scrollable
                    }
                    keyCode = KeyConstants.CONSUMED;
                    break;

                case KeyConstants.VK_STAR:
                    if (currentPage > 1) {
                        currentPage--;
                        onData(viewData);
                        updateFocus();  // set to master scrollable
                    }
                    keyCode = KeyConstants.CONSUMED;
                    break;
            }

            // A consumed code passes through AppDataView and AppView without further effect unless
            // the player is fullscreen.
            keyCode = base.onKeyPressed(keyCode);

            // check if the focus active component needs to be changed
            if (reposition) {
                // Up and down have moved focus by this point, so the info panel follows the new
                // item.
                updateInfo();
            }

            return KeyConstants.CONSUMED;   // no more to circle up to child view
        }

        public override void onData(JSONObject jo)
        {
            Component def = null;

            // Every call starts from an empty scroll view, so each page change also rebuilds the
            // featured strip.
            ssvContents.clearContent();

            // calculate content width
            int contentWidth = ssvContents.getContentWidth();

            JSONArray contents;
            ShadowView featured;
            JSONArray items;

            // FEATURED if valid
            contents = jo.optJSONArray("featured");
            if (contents != null) {
                featured = new ShadowView(contentWidth);
                featured.setBgColor(COLOR_FEATURE_BG);
                featured.bind(contents);
                // The featured strip gets the initial focus; the grid supplies it only when there
                // is no featured array.
                if (def == null) { def = featured.getFirstFocusableLeaf(); }
                ssvContents.addSubview(featured);
            }

            // CONTENTS
            items = jo.optJSONArray("contents");
            if (items != null) {
                ShadowView svGrid;

                // Replaces the count taken in the constructor with the length of the contents
                // array actually present, including any injected entries.
                totalPage = (items.Length / App.NUMBER_PER_PAGE)
                    + ((items.Length % App.NUMBER_PER_PAGE) == 0 ? 0 : 1);

                svGrid = new ShadowView(contentWidth, true);
                // Binds only the current page: page 2 starts at item NUMBER_PER_PAGE and holds up to
                // NUMBER_PER_PAGE items.
                svGrid.bind(items, (currentPage - 1) * App.NUMBER_PER_PAGE, App.NUMBER_PER_PAGE);
                if (def == null) { def = svGrid.getFirstFocusableLeaf(); }
                ssvContents.addSubview(svGrid);

                // The page bar appears only when there is more than one page.
                if (totalPage > 1) {
                    ssvContents.addSubview(new PageBar(contentWidth, currentPage, totalPage, App.BLACK));
                }
            }

            // update list in this thread
            update();

            // set focus to first leaf
            if (def != null) {
                // Focus goes to the first focusable leaf of the new content, and the info panel
                // shows that item when it is a content item.
                setFocusTo(def);

                if (contentInfo != null
                    && def is ContentListItem) {
                    contentInfo.setContent(((ContentListItem)def).getActionData());
                }
            }

            // Sets the newData flag, so the whole view is invalidated on the next frame.
            base.onData(jo);
        }

        public override bool onPointerReleased(int px, int py)
        {
            // The info panel is refreshed before the base release handling, which also calls
            // updateFocus.
            updateInfo();

            return base.onPointerReleased(px, py);
        }
    }
}
