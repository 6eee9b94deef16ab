/*
 * Dialog for one content item, built from its JSON object. The constructor adds a title bar, an
 * action area, a "more like this" header, a scroll view and a back-only menu bar in display order,
 * then calls onData. onData rebuilds the actions (replay, rate, and add-to-faves unless the item
 * is already a favourite). It then keeps only the video-clip entries of viewData's moreLikeThis
 * array and sizes the scroll view to the height left over. Last, it focuses the first focusable
 * leaf and hands over to the base onData.
 */
using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
    /// <summary>
    /// Related-content view: action items, then the related video clips, then a button shown
    /// when some items were left out.
    /// </summary>
    public class ViewMoreLikeThis : AppDataView
    {
        private View actionsView;
        private MoreLikeThisItem rate;
        private TextView textMoreLikeThis;

        public ViewMoreLikeThis(JSONObject jo): base(jo, TYPE_DIALOG)
        {
            titleBar = new TitleBar(jo.optString("name", ""), width);
            actionsView = new View(width, 0);
            ssvContents = new ShadowScrollView(width, 0, NONE);
            menuBar = new MenuBar(width, App.BUTTON_BACK, App.ACTION_NONE);
            setLayout(new SimpleLayout());
            addSubview(titleBar);
            addSubview(actionsView);
            textMoreLikeThis = new TextView(App.getString(
                App.DIALOG_MORE_LIKE_THIS), App.fontDefaultBig);
            textMoreLikeThis.setMarginTop(10);
            textMoreLikeThis.setX(App.VIEW_MARGIN_LEFT);
            textMoreLikeThis.setFgColor(App.WHITE);
            addSubview(textMoreLikeThis);
            addSubview(ssvContents);
            addSubview(menuBar);
            onData(jo);
        }

        override public void onData(JSONObject jo)
        {
            // Clearing and resizing first means a repeated onData doesn't stack duplicate action
            // rows.
            actionsView.removeAllSubviews();
            actionsView.setHeight(0);
            // Auto-sizing lets the update below set the area's height from its rows; that height
            // is then subtracted when sizing the scroll view.
            actionsView.setAutoSize(VERTICAL);
            actionsView.setBgColor(App.DARK_GRAY);
            actionsView.setLayout(new SimpleLayout());
            actionsView.addSubview(new MoreLikeThisItem(width, App.BUTTON_REPLAY,
                viewData));
            rate = new MoreLikeThisItem(width, App.BUTTON_RATE,
                viewData);
            actionsView.addSubview(rate);
            if(!App.isFavorite(jo))
            {
                actionsView.addSubview(new MoreLikeThisItem(width,
                    App.BUTTON_ADD_TO_FAVES, viewData));
            }
            actionsView.update();
            JSONArray ja = new JSONArray();
            JSONArray moreLikeThis = viewData.optJSONArray("moreLikeThis");
            int count = 0;
            if(moreLikeThis != null)
            {
                count = moreLikeThis.Length;
            }
            int textHeight = 0;
            // The header and its height are dropped when there are no related items.
            textMoreLikeThis.setVisible(count > 0);
            if (count > 0)
            {
                textHeight = textMoreLikeThis.getHeight();
            }
            // The scroll view takes the space left; for example, height 320 minus title 30,
            // actions 90, header 25 and menu bar 30 leaves 145.
            ssvContents.setHeight(height - TitleBar.HEIGHT - actionsView.getHeight() -
                textHeight - MenuBar.HEIGHT);
            ssvContents.clearContent();
            ssvContents.setMarginLeft(4);
            if(count > 0)
            {
                int contentWidth = ssvContents.getContentWidth();
                int clipCount = 0;
                for(int i = 0; i < count ; i++)
                {
                    // An entry that isn't a JSON object throws and is skipped.
                    try
                    {
                        JSONObject item = moreLikeThis.getJSONObject(i);
                        int type = item.optInt("type");
                        if (type == App.CONTENT_TYPE_VIDEO_CLIPS)
                        {
                            ja.put(item);
                            clipCount++;
                        }
                    }
                    catch (JSONException)
                    {
                    }
                }
                if (clipCount > 0)
                {
                    ShadowView sv = new ShadowView(contentWidth);
                    sv.bind(ja, 0, App.NUMBER_PER_PAGE);
                    ssvContents.addSubview(sv);

                    // The button appears only when some entries were filtered out, and only if at
                    // least one video clip was shown.
                    if (clipCount < moreLikeThis.Length)
                    {
                        ssvContents.addSubview(new View(0, 10));
                        ActionButton ab = new ActionButton(
                            App.BUTTON_OTHER,
                            viewData);
                        ab.setX(App.VIEW_MARGIN_LEFT);
                        ssvContents.addSubview(ab);
                    }
                }
            }
            // Layout must be updated before a focus target is looked up.
            update();
            Component cmp = getFirstFocusableLeaf();
            if (cmp != null)
            {
                setFocusTo(cmp);
            }
            base.onData(jo);
        }
    }
}
