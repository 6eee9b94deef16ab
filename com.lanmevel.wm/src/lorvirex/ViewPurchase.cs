 /*
  * Lists the packages named in a JSON object as purchase options, in two groups: packages of type
  * "PPD" and all others. The constructor builds the title bar, scroll view and menu bar, then
  * calls onData, which clears and refills the scroll view and then passes the object to the base
  * view. Each package id is looked up with App.getPackageById, and unknown ids are skipped. Each
  * package found adds a title, a description with its price, and a button carrying the package
  * object and a confirm action that depends on its type.
  */
 using System;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
	/// <summary>
	/// The view that contains a list of packages in an app for purchase
	/// </summary>
	public class ViewPurchase : AppDataView
	{
		private JSONObject contentToPurchase;

		public ViewPurchase(JSONObject contentToPurchase) : base(contentToPurchase, TYPE_NORMAL) {
			this.contentToPurchase = contentToPurchase;
			this.titleBar = new TitleBar(App.getString(App.MENU_OPTION_SUBSCRIPTIONS), width);
			// The scroll view fills the height between the title and menu bars.
			ssvContents = new ShadowScrollView(width, this.height-TitleBar.HEIGHT-MenuBar.HEIGHT, Component.BOTTOM);
			ssvContents.setY(TitleBar.HEIGHT);
			// Scrolls a quarter of the view per step, e.g. 200 pixels gives 50.
			ssvContents.setScrollStepY(ssvContents.getHeight()>>2);
			menuBar = new MenuBar(width, App.BUTTON_BACK, App.MENU_OPTION_HELP);
			menuBar.setFgColor(App.BLACK);
			
			addSubview(titleBar, Component.TOP);
			addSubview(ssvContents);
			addSubview(menuBar, Component.BOTTOM);

			// Called last so that ssvContents already exists.
			onData(contentToPurchase);
		}
		
		public JSONObject getContentToPurchase(){
			return contentToPurchase;
		}

		public override void onData(JSONObject jo) {
			// Clearing first means each call replaces the list instead of adding to it.
			ssvContents.clearContent();
			ssvContents.setFgColor(App.BLACK);
			// A JSONException, for example a missing "packages", "name" or "type", ends the fill;
			// since groups are added only after the loop, the list stays empty, and base.onData
			// still runs.
			try {
				JSONArray packages = jo.getJSONArray("packages");
				int itemWidth = ssvContents.getContentWidth();
				View packagesOnDemandContainer = new View(itemWidth, 0);
				packagesOnDemandContainer.setMargins(4, 4, 0, 0);
				packagesOnDemandContainer.setLayout(new SimpleLayout(Component.VERTICAL, 2));
				// Each group starts at height 0 and grows with what is added to it.
				packagesOnDemandContainer.setAutoSize(Component.VERTICAL);
				View packagesRentContainer = new ShadowView(itemWidth, true);
				packagesRentContainer.setMargins(4, 4, 0, 0);
				packagesRentContainer.setLayout(new SimpleLayout(Component.VERTICAL, 2));
				packagesRentContainer.setAutoSize(Component.VERTICAL);
				int length1 = 0;
				int length2 = 0;
				for(int i=0;i<packages.Length;i++){
					String id = packages.getString(i);
					JSONObject packageJo = App.getPackageById(id);
					if(packageJo!=null){
						String name = packageJo.getString("name");
						// The title is indented by TITLE_MARGIN_LEFT and narrowed by the same
						// amount.
						TextView title = new TextView(name, App.fontDefaultBig, itemWidth - App.TITLE_MARGIN_LEFT);
						title.setFgColor(App.LIGHT_BLUE);
						title.setX(App.TITLE_MARGIN_LEFT);
						View subContainer = new View(itemWidth, 0);
						subContainer.setAutoSize(Component.VERTICAL);
						subContainer.setMargins(2, 0, App.VIEW_MARGIN_LEFT, App.VIEW_MARGIN_RIGHT);
						TextView priceTextView = new TextView(App.priceToString(packageJo.optInt("price")), App.fontDefaultNormal);
						priceTextView.setFgColor(App.LIGHT_BLUE);
						// The description takes the width left after the price and a 4-pixel gap,
						// e.g. 200-4-40 = 156; it falls back to the package name.
						int descWidth = subContainer.getContentWidth()-4-priceTextView.getWidth();
						TextView desc = new TextView(packageJo.optString("desc", name), App.fontDefaultNormal, descWidth);
						subContainer.addSubview(desc, Component.LEFT);
						subContainer.addSubview(priceTextView, Component.RIGHT|Component.BOTTOM);
						String actionName = packageJo.getString("type");
						if(actionName.Equals("PPD")){
							ActionButton btn = new ActionButton(App.ACTION_CONFIRM_PURCHASE, packageJo, App.getString(App.BUTTON_PURCHASE));
							btn.setX(App.VIEW_MARGIN_LEFT);
							packagesOnDemandContainer.addSubview(title);
							packagesOnDemandContainer.addSubview(subContainer);
							packagesOnDemandContainer.addSubview(btn);
							length1++;
						}else{
							ActionButton btn = new ActionButton(App.ACTION_CONFIRM_SUBSCRIBE, packageJo, App.getString(App.BUTTON_SUBSCRIBE));
							btn.setX(App.VIEW_MARGIN_LEFT);
							packagesRentContainer.addSubview(title);
							packagesRentContainer.addSubview(subContainer);
							packagesRentContainer.addSubview(btn);
							length2++;
						}
					}
				}
				// A group is added only when it received at least one package.
				if(length1>0){
					ssvContents.addSubview(packagesOnDemandContainer);
				}
				if(length2>0){
					ssvContents.addSubview(packagesRentContainer);
				}
			} catch (JSONException) {
			}
			base.onData(jo);
		}
	}
}
