// dataManagerが読み込んでいる名前空間 (中身はこのプロジェクトでは使っていない)
namespace optimizeMachine { }
namespace valsara.motionManager { }
namespace valsara.soundManager { }
