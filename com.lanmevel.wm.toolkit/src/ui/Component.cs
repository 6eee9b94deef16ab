/*
 * Holds the geometry, colours, font, focus and visibility flags shared by UI elements, and
 * supplies empty paint, key, frame and pointer hooks for subclasses to override. Colours and font
 * fall back to the parent View until set on the component itself. Positions are stored relative to
 * the parent, and getRelativeX/Y walk the parent chain to express them against an ancestor or the
 * root. updateVisibleStates sorts the component against a viewport, and canBeFocused accepts focus
 * only while that result is FULLY_VISIBLE.
 */
using System;
namespace com.lanmevel.wm.toolkit.ui {

	public class Component {

		/// <summary>
		/// The values are ordered FULLY_INVISIBLE &lt; PARTLY_VISIBLE &lt; FULLY_VISIBLE, and
		/// checkVisibleState relies on that order when it combines the two axes with Math.Min.
		/// </summary>
		public static int PARTLY_VISIBLE = 0;
		public static int FULLY_VISIBLE = 1;
		public static int FULLY_INVISIBLE = -1;

		public static int NONE = 0;
		public static int HORIZONTAL = 1;
		public static int VERTICAL = 2;
	
		/// <summary>
		/// Each edge value is an axis bit shifted to its own position: LEFT 4, RIGHT 8, TOP 16,
		/// BOTTOM 32. The centre values reuse the bare axis bits 1 and 2, so any of the six can be
		/// OR-ed together without clashing.
		/// </summary>
		public static int LEFT = HORIZONTAL << 2;
		public static int HCENTER = HORIZONTAL;
		public static int RIGHT = HORIZONTAL << 3;
	
		public static int TOP = VERTICAL << 3;
		public static int VCENTER = VERTICAL;
		public static int BOTTOM = VERTICAL << 4;

		protected internal View parent;
	
		protected internal int x;
		protected internal int y;
		
		protected internal int width;
		protected internal int height;
	
		private bool bgColorSpecified;
		private bool fgColorSpecified;
	
		private PRIVOLIXFont font;
	
		protected int bgColor = -1;
		/// <summary>
		/// Convert.ToInt32 with base 16 reads the eight hex digits as a raw 32-bit pattern, so a
		/// set top bit gives a negative int rather than an overflow.
		/// </summary>
		protected int fgColor = Convert.ToInt32("FF000000",16);
		protected int alignment = NONE;
	
		protected internal bool valid = true;
		protected internal bool visible = true;
		protected internal bool focused;
		protected internal bool enabled = true;
	
		protected int autoSize;
		protected bool clip;
	
		protected internal int actualWidth;
		protected internal int actualHeight;
	
		/// <summary>
		/// Starts as FULLY_VISIBLE, so a component never passed through updateVisibleStates can
		/// still be focused.
		/// </summary>
		internal int visibleState = FULLY_VISIBLE;
		
	    public Component() 
        : this(0, 0, 0, 0) {
	    }

	    public Component(int width, int height) 
        : this(0, 0, width, height) {
	    }

	    public Component(int x, int y, int width, int height) {
		    this.x = x;
		    this.y = y;
		    this.width = width;
		    this.height = height;
		    this.autoSize = HORIZONTAL | VERTICAL;
	    }
		
	    public virtual void onPaint(PRIVOLIXGraphics g) {}

		public virtual int onKeyPressed(int keyCode) { 
		    return keyCode;
		}
		
	    public virtual void onNextFrame() {
        }

	    public int getAlignment(){
		    return alignment;
	    }

	    public void setAlignment(int alignment){
		    this.alignment = alignment;
	    }

	    public int getBgColor(){
		    int c = bgColor;
		    // An unset colour is read from the parent on every call, so it follows later changes
		    // to the parent. The stored bgColor is returned only once specified, or when there is
		    // no parent.
		    if(!bgColorSpecified && parent != null){
			    c = parent.getBgColor();
		    }
		    return c;
	    }
	    
	    public virtual void setBgColor(int bgColor){
		    // Marking the colour as specified stops getBgColor from asking the parent. A later
		    // setBgColorSpecified(false) restores inheritance without clearing the stored value.
		    setBgColorSpecified(true);
		    this.bgColor = bgColor;
	    }

	    public int getFgColor(){
		    int c = fgColor;
		    if(!fgColorSpecified && parent != null){
			   c = parent.getFgColor();
		    }
		    return c;
	    }

	    public virtual void setFgColor(int fgColor){
		    this.fgColorSpecified = true;
		    this.fgColor = fgColor;
	    }

	    public bool isBgColorSpecified(){
		    return bgColorSpecified;
	    }

	    public void setBgColorSpecified(bool bgColorSpecified){
		    this.bgColorSpecified = bgColorSpecified;
	    }

	    public bool isFgColorSpecified(){
		    return fgColorSpecified;
	    }

	    public void setFgColorSpecified(bool fgColorSpecified){
		    this.fgColorSpecified = fgColorSpecified;
	    }

	    public Component getParent(){
		    return parent;
	    }
	
	    public Component getRootView(){
		    Component c = this;
		    while(c.parent != null){
		      c = c.parent;
		    }
		    return c;
	    }

	    public void setParent(View parent){
		    this.parent = parent;
	    }

	    public bool isVisible(){
		    return visible;
	    }
	
	    public virtual void setVisible(bool visible){
		    this.visible = visible;
	    }

	    public int getWidth(){
		    return width;
	    }
	
	    public virtual void setWidth(int width){
		    this.width = width;
	    }

	    public int getHeight(){
		    return height;
	    }

	    public virtual void setHeight(int height){
		    this.height = height;
	    }

	    public virtual void setSize(int width, int height){
		    this.width = width;
		    this.height = height;
	    }

	    public int getX(){
		    return x;
	    }

	    public virtual void setX(int x){
		    this.x = x;
	    }

	    public int getY(){
		    return y;
	    }

	    public virtual void setY(int y){
		    this.y = y;
	    }

	    public virtual void setLocation(int x, int y){
		    this.x = x;
		    this.y = y;
	    }

	    public bool isFocused(){
		    return focused;
	    }

	    public virtual void resetFocus(){
	    }
	    
	    public virtual void setFocused(bool focused){
		    this.focused = focused;
	    }

	    public bool isEnabled(){
		    return enabled;
	    }

	    public virtual void setEnabled(bool enabled){
		    this.enabled = enabled;
	    }

	    public int getAutoSize(){
		    return autoSize;
	    }
	    
	    public void setAutoSize(int autoSize){
		    this.autoSize = autoSize;
	    }
		
	    public bool isClip(){
		    return clip;
	    }

	    public void setClip(bool clip){
		    this.clip = clip;
	    }

	    public PRIVOLIXFont getFont() {
		    // Unlike the colours, the inherited or default font is cached on first read. A font
		    // set on the parent afterwards does not reach this component unless setFont(null)
		    // clears the cache.
		    if(font == null){
			    if(parent != null){
				    font = parent.getFont();
			    } else {
				    font = PRIVOLIXFont.getDefaultFont();
			    }
		    }
		    return font;
	    }

	    public void setFont(PRIVOLIXFont font) {
		    this.font = font;
	    }

	    protected internal virtual bool isFocusable(){
		    // Needs the Focusable interface plus the enabled and visible flags; canBeFocused also
		    // requires the last computed visibleState to be FULLY_VISIBLE.
		    return this is Focusable && enabled && visible;
	    }
	    
	    public virtual bool canBeFocused(){
		    return isFocusable() && visibleState == FULLY_VISIBLE;
	    }
	    
	    public int getRelativeX(){
              return getRelativeX(null);
        }

	    public int getRelativeX(View ancestor){
		    int x = this.x;
		    View p = parent;
		    // Adds each parent's x and getContentX and subtracts its getOffsetX, stopping before
		    // ancestor; a null or unrelated ancestor walks up to the root. Example: x 5 in a
		    // parent at x 10 with content 2 and offset 3 gives 5 + 10 + 2 - 3 = 14.
		    while (p != null && p != ancestor){ 
			    x += p.x;
			    if(p != null){
				    x += p.getContentX();
				    x -= p.getOffsetX();
			    }
			    p = p.parent;
		    }
		    return x;
	    }

	    public int getRelativeY(){
              return getRelativeY(null);
        }
	
	    public int getRelativeY(View ancestor){
		    int y = this.y;
		    View p = parent;
		    // Same walk as getRelativeX, using y, getContentY and getOffsetY.
		    while (p != null && p != ancestor){ 
			    y += p.y;
			    if(p != null){
				    y += p.getContentY();
				    y -= p.getOffsetY();
			    }
			    p = p.parent;
		    }
		    return y;
	    }
	    
	    public virtual void update(){}

	    public bool isValid(){
		    return valid;
	    }

	    public void setValid(bool valid){
		    this.valid = valid;
	    }
			    
	    public int getActualWidth(){
		    return actualWidth;
	    }
	
	    internal void setActualWidth(int actualWidth){
		    this.actualWidth = actualWidth;
	    }

	    public int getActualHeight(){
		    return actualHeight;
	    }
	    
	    internal void setActualHeight(int actualHeight){
		    this.actualHeight = actualHeight;
	    }
	    
	    public int getVisibleState(){
		    return visibleState;
	    }

	    protected internal virtual void updateVisibleStates(int viewportLeft , int viewportTop, int viewportRight, int viewportBottom){
		    // The viewport edges must be in the same space as x and y. The target box is
		    // x..x+width by y..y+height.
		    visibleState = checkVisibleState(viewportLeft, viewportTop, viewportRight, viewportBottom, x, y, x + width, y + height);
	    }
        
	    /// <summary>
	    /// Both spans are half-open, so edges that only touch do not overlap. With viewport 0..100,
	    /// target 90..110 is PARTLY_VISIBLE, 100..120 is FULLY_INVISIBLE and 10..100 is
	    /// FULLY_VISIBLE. A target that starts before the viewport is never FULLY_VISIBLE.
	    /// </summary>
	    internal static int checkVisibleStateX(int sx1, int sx2, int tx1, int tx2){
		    int visibleState = FULLY_INVISIBLE;
		    if(tx1 < sx1){
			    if(tx2 <= sx1){
				    visibleState = FULLY_INVISIBLE;
			    } else {
				    visibleState = PARTLY_VISIBLE;
			    }
		    } else if(tx1 >= sx2){
			    visibleState = FULLY_INVISIBLE;
		    } else if(tx2 <= sx2){
			    visibleState = FULLY_VISIBLE;
		    } else {
			    visibleState = PARTLY_VISIBLE;
		    }
		    return visibleState;
	    }
        
	    internal static int checkVisibleStateY(int sy1, int sy2, int ty1, int ty2){
		    int visibleState = FULLY_INVISIBLE;
		    if(ty1 < sy1){
			    if(ty2 <= sy1){
				    visibleState = FULLY_INVISIBLE;
			    } else {
				    visibleState = PARTLY_VISIBLE;
				    //because target fullheight > 0 . FULLY_VISIBLE is not applicable.
			    }
		    } else if(ty1 >= sy2){
			    visibleState = FULLY_INVISIBLE;
		    } else if(ty2 <= sy2){
			    visibleState = FULLY_VISIBLE;
		    } else {
			    visibleState = PARTLY_VISIBLE;
		    }
		    return visibleState;
	    }
        
	    internal static int checkVisibleState(int sx1, int sy1, int sx2, int sy2, int tx1, int ty1, int tx2, int ty2) {
		    int visibleState = FULLY_INVISIBLE;
		    // A viewport with zero or negative width or height makes every target FULLY_INVISIBLE.
		    if(sx2 > sx1 && sy2 > sy1){ 
			    visibleState = checkVisibleStateY(sy1, sy2, ty1, ty2);
			    // The horizontal check is skipped once the vertical result is FULLY_INVISIBLE.
			    // Otherwise Math.Min keeps the worse axis: vertical 1 with horizontal 0 gives 0.
			    if(visibleState >= PARTLY_VISIBLE){
				    visibleState = Math.Min(visibleState, checkVisibleStateX(sx1, sx2, tx1, tx2));
			    }
		    }
		    return visibleState;
	    }

	    public virtual bool onPointerPressed(int px, int py){
		    return false;
	    }
	    
	    public virtual bool onPointerReleased(int px, int py){
		    return false;
	    }
	    
	    public virtual bool onPointerDragged(int px, int py){
		    return false;
	    }
    }
}
