/*
 * Shows search results under a search bar, either grouped by content type or for a single type
 * with paging. onData takes the "moreLikeThis" or "contents" array from the data and sorts it into
 * per-type arrays with createResultArrays. addContentItem then adds a header and a list for each
 * group. In the grouped view, a large result set shows only a few items per group, plus a
 * MoreButton. That button opens a new single-type ViewSearch with the same keyword and data. Star
 * and pound page through a single-type view by rebuilding from viewData.
 */
using System;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
    public class ViewSearch : AppDataView
    {
        #region CONSTANTS
        /// <summary>
        /// Group i in the grouped view is labelled and ordered by supportedTypes[i], so this order
        /// sets both the display order and the slot layout.
        /// </summary>
        public static readonly int[] supportedTypes = {
            App.CONTENT_TYPE_AUDIO_CLIPS, App.CONTENT_TYPE_LIVE_AUDIO, App.CONTENT_TYPE_VIDEO_CLIPS, App.CONTENT_TYPE_LIVE_VIDEO,
            App.EXTERNAL_CONTENT_TYPE_RINGTONE, App.EXTERNAL_CONTENT_TYPE_IMAGE, App.EXTERNAL_CONTENT_TYPE_GAME, App.EXTERNAL_CONTENT_TYPE_LINK,
            App.EXTERNAL_CONTENT_TYPE_SONG, App.EXTERNAL_CONTENT_TYPE_REALTONE, App.EXTERNAL_CONTENT_TYPE_NEWS, App.EXTERNAL_CONTENT_TYPE_TRACK };
        #endregion

        /// <summary>
        /// A button under a shortened group that opens a single-type search for that group's type.
        /// </summary>
        private class MoreButton : ActionButton
        {
            int type;
            ViewSearch view;

            public MoreButton(ViewSearch view, String text, int type)
                : base(text)
            {
                this.view = view;
                // It is placed at the left margin so that it lines up with the result text.
                x = App.VIEW_MARGIN_LEFT;
                this.type = type;
            }

            public override void onKeySelectPressed()
            {
                App.saveCurrentToHistory();
                // This opens a single-type search with the current keyword and the already loaded
                // data, so nothing is fetched again. The section to return to is always Clips.
                App.showContent(new ViewSearch(view.searchBar.getText(), view.viewData, type, App.SECTION_CLIPS));
            }
        }

        SearchBar searchBar;

        /// <summary>
        /// This holds CONTENT_TYPE_ALL for the grouped view. It holds one content type only when
        /// the view is opened through MoreButton.
        /// </summary>
        private int type;
        /// <summary>
        /// Only the single-type view recomputes this. In the grouped view it stays at 1, so the
        /// paging keys pass through.
        /// </summary>
        private int totalPage;
        private int currentPage;

        /// <summary>
        /// The shown code only stores this value and returns it from getSectionToReturn.
        /// </summary>
        private int sectionToReturn;

        /// <summary>
        /// Opens an empty grouped search with no keyword and no data.
        /// </summary>
        public ViewSearch(int sectionToReturn)
            : this("", null, App.CONTENT_TYPE_ALL, sectionToReturn)
        {
        }

        public ViewSearch(String keyword, JSONObject jo)
            : this(keyword, jo, App.CONTENT_TYPE_ALL, App.SECTION_CLIPS)
        {
        }

        public ViewSearch(String keyword, JSONObject jo, int sectionToReturn)
            : this(keyword, jo, App.CONTENT_TYPE_ALL, sectionToReturn)
        {
        }

        /// <summary>
        /// Every constructor ends here. Only MoreButton passes a type other than CONTENT_TYPE_ALL.
        /// </summary>
        private ViewSearch(String keyword, JSONObject jo, int type, int sectionToReturn)
            : base(jo)
        {
            this.type = type;

            setSectionToReturn(sectionToReturn);

            titleBar = new TitleBar(App.getString(App.MENU_OPTION_SEARCH), width);
            menuBar = new MenuBar(width, App.BUTTON_BACK, App.MENU_OPTION_HELP);
            menuBar.setFgColor(App.BLACK);
            // The scroll view fills the space between the title bar and the menu bar.
            ssvContents = new ShadowScrollView(width, height - titleBar.getHeight() - MenuBar.HEIGHT);

            // The search bar is kept in a field because clearContent removes it, and onData adds
            // it back on each rebuild.
            searchBar = new SearchBar(ssvContents.getContentWidth());
            searchBar.setText(keyword);

            setLayout(new SimpleLayout());
            addSubview(titleBar);
            addSubview(ssvContents);
            addSubview(menuBar);

            currentPage = 1;
            totalPage = 1;

            // The first results are drawn at once from viewData, which holds the data given to the
            // base constructor.
            onData(viewData);
        }

        private void addContentItem(View viewSearchResults, JSONArray contentArray, int currentType, int contentSize)
        {
            int contentWidth = viewSearchResults.getContentWidth();
            int numResult = contentArray.Length;

            IconLabel iconLabel = new IconLabel(contentWidth, currentType);
            // The header counts every item in the group, even when only some are listed.
            iconLabel.setNumber(numResult);
            ShadowView shadow = new ShadowView(contentWidth);

            // In the all-types view every group starts at its first item. In a single-type view
            // the start is offset by whole pages, so page 2 begins at index NUMBER_PER_PAGE.
            int index = (type == App.CONTENT_TYPE_ALL) ? 0 : ((currentPage - 1) * App.NUMBER_PER_PAGE);
            // In the grouped view, more than 15 results in total cut each group to 3 items, and
            // otherwise a group shows up to NUMBER_PER_PAGE. A single-type view always shows one
            // page.
            int num = (type == App.CONTENT_TYPE_ALL) ? ((contentSize > 15) ? 3 : App.NUMBER_PER_PAGE) : App.NUMBER_PER_PAGE;
            shadow.bind(contentArray, index, num);

            viewSearchResults.addSubview(iconLabel);
            viewSearchResults.addSubview(shadow);
            // For example, 20 results with 5 in one group list 3 of them plus More, while 12
            // results in total never show More.
            if (type == App.CONTENT_TYPE_ALL && numResult > 3 && contentSize > 15)
            {
                viewSearchResults.addSubview(new MoreButton(this, App.getString(App.BUTTON_MORE), currentType));
            }
        }

        private JSONArray[] createResultArrays(JSONArray contents)
        {
            JSONArray[] results;
            if (type == App.CONTENT_TYPE_ALL)
            {
                // There is one slot for each supported type. A slot stays null until the first
                // item of its type arrives, and null slots are skipped when drawing.
                results = new JSONArray[supportedTypes.Length];
            }
            else
            {
                results = new JSONArray[1];
            }

            for (int i = 0; i < contents.Length; i++)
            {
                JSONObject jo = null;
                try
                {
                    // An entry that is not a JSON object is caught here and skipped.
                    jo = contents.getJSONObject(i);
                }
                catch (JSONException) { }

                if (jo != null)
                {
                    // A missing type reads as 0, so in the grouped view its slot is -1 and the
                    // item is dropped.
                    int content_type = jo.optInt("type", 0);

                    if (type == App.CONTENT_TYPE_ALL)
                    {
                        // Content type 1 maps to slot 0, types 1 to 4 map to slots 0 to 3, and
                        // types from App.EXTERNAL_CONTENT_TYPE_RINGTONE upward are shifted to start at slot 4,
                        // matching the order of supportedTypes. For example, TV_EPISODE + 2 goes
                        // to slot 6. Anything that lands outside the array is dropped.
                        int slot = (content_type >= App.EXTERNAL_CONTENT_TYPE_RINGTONE) ? (content_type - App.EXTERNAL_CONTENT_TYPE_RINGTONE + 4) : (content_type - 1);

                        if (slot >= 0 && slot < supportedTypes.Length)
                        {
                            if (results[slot] == null)
                            {
                                results[slot] = new JSONArray();
                            }
                            results[slot].put(jo);
                        }
                    }
                    else if (content_type == type)
                    {
                        // A single-type view keeps only items whose type matches exactly, all in
                        // slot 0.
                        if (results[0] == null)
                        {
                            results[0] = new JSONArray();
                        }
                        results[0].put(jo);
                    }
                }
            }
            return results;
        }

        public override void onData(JSONObject jo)
        {
            Component firstSearchResult = null;

            ssvContents.clearContent();
            // The search bar is added first on every rebuild so that it always stays at the top.
            ssvContents.addSubview(searchBar);

            JSONArray jaContent = null;
            int contentSize = 0;

            // When both arrays are present, "moreLikeThis" wins and "contents" is ignored.
            if (jo != null && (jaContent = jo.optJSONArray("moreLikeThis")) != null)
            {
                contentSize = jaContent.Length;

                TextView tv = new TextView(App.getString(App.BUTTON_YOU_MAY_LIKE), App.fontDefaultNormal);
                tv.setX(App.VIEW_MARGIN_LEFT);
                ssvContents.addSubview(tv);
            }
            else if (jo != null && (jaContent = jo.optJSONArray("contents")) != null)
            {
                contentSize = jaContent.Length;

                // The singular string is used only when there is exactly one result.
                string number = contentSize + " " + ((contentSize == 1) ? App.getString(App.BUTTON_RESULT_FOUND) : App.getString(App.BUTTON_RESULTS_FOUND));
                TextView tv = new TextView(number, App.fontDefaultNormal);
                tv.setX(App.VIEW_MARGIN_LEFT);
                ssvContents.addSubview(tv);
            }

            // With no results, the view shows just the search bar and any header.
            if (contentSize > 0)
            {
                View viewSearchResults = new ShadowView(ssvContents.getContentWidth(), true);
                viewSearchResults.setAutoSize(VERTICAL);
                // Groups are stacked vertically 1 pixel apart, and the container grows to fit
                // them.
                viewSearchResults.setLayout(new SimpleLayout(VERTICAL, 1));

                int numResultsToDistinct = 0;
                JSONArray[] resultArrays = createResultArrays(jaContent);

                for (int i = 0; i < resultArrays.Length; i++)
                {
                    JSONArray results = resultArrays[i];

                    if (results != null)
                    {
                        if (type == App.CONTENT_TYPE_ALL)
                        {
                            addContentItem(viewSearchResults, results, supportedTypes[i], contentSize);
                            // A 6-pixel spacer separates each group from the next.
                            viewSearchResults.addSubview(new View(0, 6));
                        }
                        else
                        {
                            // A single-type view has only slot 0. Its length drives the page
                            // count, and the loop stops there.
                            numResultsToDistinct = results.Length;
                            addContentItem(viewSearchResults, results, type, contentSize);
                            break;
                        }
                    }
                }

                if (firstSearchResult == null)
                {
                    // Focus goes to the first focusable item in the results rather than to the
                    // search bar.
                    firstSearchResult = viewSearchResults.getFirstFocusableLeaf();
                }

                if (type != App.CONTENT_TYPE_ALL)
                {
                    // This is the same ceiling division as in the favorites dialog. When nothing
                    // matches, slot 0 is null and the count is 0 pages.
                    totalPage = numResultsToDistinct / App.NUMBER_PER_PAGE + ((numResultsToDistinct % App.NUMBER_PER_PAGE == 0) ? 0 : 1);

                    if (totalPage > 1)
                    {
                        // The page bar is added only when there is more than one page.
                        viewSearchResults.addSubview(new PageBar(viewSearchResults.getContentWidth(), currentPage, totalPage, App.BLACK));
                    }
                }

                ssvContents.addSubview(viewSearchResults);
            }

            // When nothing is focusable, the current focus is left as it is.
            if (firstSearchResult != null)
            {
                setFocusTo(firstSearchResult);
            }

            base.onData(jo);
        }

        public override int onKeyPressed(int keyCode)
        {
            switch (keyCode)
            {
                // VK_POUND moves to the next page and VK_STAR to the previous one. Both do nothing at
                // the last or first page, and the key then passes through.
                case KeyConstants.VK_POUND:
                    if (currentPage < totalPage)
                    {
                        currentPage++;
                        // The page is rebuilt from the data already held, with currentPage moved
                        // by one.
                        onData(viewData);
                        updateFocus();
                        // Once a page change has been handled, the key code is replaced by CONSUMED
                        // so the base view does not act on the key as well.
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;

                case KeyConstants.VK_STAR:
                    if (currentPage > 1)
                    {
                        currentPage--;
                        onData(viewData);
                        updateFocus();
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;
            }

            return base.onKeyPressed(keyCode);
        }

        public String getKeyword()
        {
            // The keyword is stored only as the search bar's text.
            return searchBar.getText();
        }

        public void setKeyword(String keyword)
        {
            // This changes only the text. The results are not searched or rebuilt.
            searchBar.setText(keyword);
        }

        public int getSectionToReturn()
        {
            return sectionToReturn;
        }

        public void setSectionToReturn(int sectionToReturn)
        {
            this.sectionToReturn = sectionToReturn;
        }

    }
}
