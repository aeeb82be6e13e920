/*
 * Delegate type for an initializer taking no arguments and returning nothing.
 */
namespace galrerel {

public delegate void initializerFunc();

}
